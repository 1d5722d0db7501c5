using System.Net.Mail;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node containing .NET mail address instances.
    /// </summary>
    [ElementType(Name = "Email", ElementName = "Email")]
    public sealed class EmailContainer : Container<MailAddress>
    {
        /// <summary>
        /// Constructs new instance.
        /// </summary>
        public EmailContainer()
            : this(false, null)
        {
        }

        /// <summary>
        /// Constructs new instance.
        /// </summary>
        /// <param name="scrambled">Scrambles the email address in the XML document.</param>
        public EmailContainer(bool scrambled)
            : this(scrambled, null)
        {
        }

        /// <summary>
        /// Constructs new instance.
        /// </summary>
        /// <param name="scrambled">Scrambles the email address in the XML document.</param>
        /// <param name="value">The mail address value.</param>
        public EmailContainer(bool scrambled, MailAddress value)
            : base(new MailAddressConverter(scrambled), value)
        {
        }
    }
}
