using System.Net;
using BRIRIBEX.WEEDastic.IoC.Bootstrapping.Autofac;

namespace BRIRIBEX.WEEDastic.Security.Cryptography.Bootstrapping.Droid
{
    public static class CertificateValidationBootstrapper
    {
        public static UpdatableContainerBootstrapResult ForSslCertificateValidation(
            this UpdatableContainerBootstrapResult result, bool enableValidation = true)
        {
            // This is a Dirty Hack. Complete SSL is NOT to be disabled in the final production app!
#if DEBUG
            if (!enableValidation)
            {
                ServicePointManager.ServerCertificateValidationCallback +=
                (o, certificate, chain, errors) => true;
            }
#endif

            return result;
        }
    }
}
