/*
 * Holds an on/off proxy setting: ActivateProxy builds an http URI on port 8888 from a host string
 * and marks the proxy active, while a null or empty host, or DisableProxy, only clears the flag.
 */
using System;
using Infra.Logging;
using Core.Network;
using XLog;

namespace Infra.Communication
{
    public class ProxyInfoProvider
    {
        private static readonly Logger Logger = LogManager.Default.GetLogger("ProxyInfoProvider");

        private Uri _proxyUri;
        public Uri ProxyUri
        {
            get { return _proxyUri; }
        }

        public bool IsProxyActive { get; private set; }

        public void ActivateProxy(string proxyUri)
        {
            if (!string.IsNullOrEmpty(proxyUri))
            {
                var fullUri = "http://" + proxyUri + ":8888";
                Logger.Info(LogGroups.Network, "Activate proxy. Url : " + fullUri);
                _proxyUri = new Uri(fullUri);
                IsProxyActive = true;
            }
            else
            {
                Logger.Info(LogGroups.Network, "Deactivate proxy.");
                // _proxyUri keeps its previous value after deactivation, so callers must check
                // IsProxyActive before using ProxyUri.
                IsProxyActive = false;
            }
        }

        public void DisableProxy()
        {
            Logger.Info(LogGroups.Network, "Deactivate proxy.");
            IsProxyActive = false;
        }
    }
}
