// Stand-in of the RalviRo account server: hosts AccountServer (see AccountServer.cs) with
// ServiceHost and BasicHttpBinding on this machine until Enter is pressed or the process ends.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using MelbeNix;
using RalviRo.AccountServiceReference;

namespace RalviRo.Stubs
{
    public static class Program
    {
        /// <summary>
        /// Sends a thrown FaultException as that fault, with its code. .NET Framework does so by
        /// itself; Mono's dispatcher leaves it to an error handler and otherwise answers
        /// InternalServiceFault.
        /// </summary>
        private sealed class FaultBehavior : IServiceBehavior, IErrorHandler
        {
            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                var faultError = error as FaultException;
                if (faultError != null)
                    fault = Message.CreateMessage(version, faultError.CreateMessageFault(), faultError.Action);
            }

            public bool HandleError(Exception error)
            {
                return false;
            }

            public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
            {
                foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
                    dispatcher.ErrorHandlers.Add(this);
            }

            public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) { }

            public void Validate(ServiceDescription description, ServiceHostBase host) { }
        }

        /// <summary>
        /// The address of the AccountServiceSoap endpoint in RalviRo's app.config.
        /// </summary>
        public const string DefaultAddress = "http://localhost:8731/AccountService.asmx";

        /// <summary>
        /// Arguments: [address] [--invites-only]. Invites only makes a new account need an invite
        /// code; each account may then send 5 invitations.
        /// </summary>
        public static int Main(string[] args)
        {
            string address = args.FirstOrDefault(a => !a.StartsWith("--")) ?? DefaultAddress;
            bool invitesOnly = args.Contains("--invites-only");

            RegisterElementTypes(typeof(ServerState).Assembly);

            var binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = 16 * 1024 * 1024,
                MaxBufferSize = 16 * 1024 * 1024
            };
            binding.ReaderQuotas.MaxArrayLength = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxStringContentLength = 16 * 1024 * 1024;

            var host = new ServiceHost(new AccountServer(invitesOnly, 5), new Uri(address));
            host.AddServiceEndpoint(typeof(AccountServiceSoap), binding, "");
            host.Description.Behaviors.Add(new FaultBehavior());
            host.Open();
            Console.WriteLine("Account server stand-in listening at {0}{1}", address, invitesOnly ? " (invites only)" : "");

            // Without a console to read from (a background start) it runs until it is ended.
            if (Console.IsInputRedirected)
                Thread.Sleep(Timeout.Infinite);
            else
                Console.ReadLine();
            host.Close();
            return 0;
        }

        /// <summary>
        /// Registers RalviRo's element types. Under Mono GetTypes throws for the types that need
        /// WPF, so the ones that load are taken into the index directly.
        /// </summary>
        private static void RegisterElementTypes(Assembly assembly)
        {
            try
            {
                ElementSerializer.Instance.Register(assembly);
            }
            catch (ReflectionTypeLoadException error)
            {
                var serializer = ElementSerializer.Instance;
                foreach (var type in error.Types.Where(t => t != null && t.IsSubclassOf(typeof(Element)) && !t.IsAbstract && !t.IsGenericType))
                {
                    string key = serializer.GetTypeKey(type);
                    if (!serializer.ElementTypeIndex.ContainsKey(key)) serializer.ElementTypeIndex.Add(key, type);
                }
            }
        }
    }
}
