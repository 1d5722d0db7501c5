/*
 * An image media item that stores the absolute http URL it was captured from and can be activated
 * by starting a process on that URL. Activation is possible only once Url is set; Url is
 * registered together with the name CanActivate.
 */
using System;
using MelbeNix;
using System.Diagnostics;
using Solratra;

namespace RalviRo
{
    [ElementType()]
    public class WebCaptureMedia : ImageMedia, IActivatable
    {
        readonly UriContainer m_url;
        public WebCaptureMedia()
        {
            m_url = new UriContainer(null, "http", UriKind.Absolute);
            Register("Url", m_url, typeof(WebCaptureMedia), "CanActivate");
        }

        public Uri Url
        {
            get { return m_url.Value; }
            set { m_url.Value = value; }
        }

        public bool CanActivate
        {
            get { return Url != null; }
        }

        public ProcessStartInfo GetActivatableInfo()
        {
            // Throws NullReferenceException when Url is null, so check CanActivate first.
            return new ProcessStartInfo(Url.AbsoluteUri);
        }
    }
}
