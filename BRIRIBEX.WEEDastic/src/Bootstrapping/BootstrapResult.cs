/*
 * Declares an empty bootstrap result type and a static, mutable field preset to one instance.
 */
using Autofac;
using BRIRIBEX.WEEDastic.Properties;
using RestSharp.Portable;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Bootstrapping
{
    public class BootstrapResult
    {        
    }

    public static class Run
    {
        public static BootstrapResult Bootstrapper = new BootstrapResult();
    }
}
