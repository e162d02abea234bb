namespace EditProviders.Tests
{
    using System.IO;
    using System.Reflection;
    using System.Reflection.Emit;
    using System.Runtime.CompilerServices;
    using System.Runtime.Loader;

    /// <summary>
    /// WPF does not run here (its assemblies are absent), but some view-model paths name a WPF type without
    /// making one: the expression <c>() => SupportsImage</c> names a Drawing, and a provider's GetViewInstance
    /// names a FrameworkElement. This gives the test run those names as empty types, so that the paths run;
    /// nothing here makes a WPF object.
    /// </summary>
    internal static class WpfTypeNames
    {
        [ModuleInitializer]
        internal static void Register()
        {
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                var typeName = name.Name switch
                {
                    "PresentationCore" => "System.Windows.Media.Drawing",
                    "PresentationFramework" => "System.Windows.FrameworkElement",
                    _ => null,
                };
                if (typeName == null)
                {
                    return null;
                }

                var assembly = new PersistedAssemblyBuilder(new AssemblyName(name.Name) { Version = name.Version }, typeof(object).Assembly);
                assembly.DefineDynamicModule(name.Name).DefineType(typeName, TypeAttributes.Public | TypeAttributes.Abstract).CreateType();
                var file = Path.Combine(Directory.CreateDirectory(Path.Combine(System.AppContext.BaseDirectory, "WpfTypeNames")).FullName, name.Name + ".dll");
                assembly.Save(file);
                return context.LoadFromAssemblyPath(file);
            };
        }
    }
}
