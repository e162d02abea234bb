// Stand-in for CommonServiceLocator 1.x, whose namespace the files use (Microsoft.Practices.ServiceLocation)
// and which no registry here serves: hands on to the served CommonServiceLocator 2.0.5 package.
namespace Microsoft.Practices.ServiceLocation
{
    /// <summary>
    /// The service locator under its 1.x name: the locator that the host sets on the served package.
    /// </summary>
    public static class ServiceLocator
    {
        /// <summary>
        /// Gets the current service locator.
        /// </summary>
        public static CommonServiceLocator.IServiceLocator Current => CommonServiceLocator.ServiceLocator.Current;
    }
}
