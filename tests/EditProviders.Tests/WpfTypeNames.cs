namespace EditProviders.Tests
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Reflection.Emit;
    using System.Runtime.CompilerServices;
    using System.Runtime.Loader;

    /// <summary>
    /// WPF does not run here (its assemblies are absent), but some view-model paths name a WPF type without
    /// needing WPF to work: the expression <c>() => SupportsImage</c> names a Drawing, a provider's GetViewInstance
    /// names a FrameworkElement, the weld enclosure view models take a DrawingGroup from the gallery stand-in, and
    /// the prefix converter implements IValueConverter. This gives the test run those names as empty types, so that
    /// the paths run; nothing here draws or shows anything.
    /// </summary>
    internal static class WpfTypeNames
    {
        [ModuleInitializer]
        internal static void Register()
        {
            // Resolving fires only after normal loading fails, so this runs only when a WPF
            // assembly is asked for.
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                if (name.Name != "PresentationCore" && name.Name != "PresentationFramework")
                {
                    // Returning null leaves other failed loads to other handlers or to fail as
                    // usual.
                    return null;
                }

                // The requested version is copied so the built assembly satisfies the reference
                // that asked for it.
                var assembly = new PersistedAssemblyBuilder(new AssemblyName(name.Name) { Version = name.Version }, typeof(object).Assembly);
                var module = assembly.DefineDynamicModule(name.Name);
                if (name.Name == "PresentationCore")
                {
                    var drawing = module.DefineType("System.Windows.Media.Drawing", TypeAttributes.Public | TypeAttributes.Abstract);
                    // Drawing is abstract, so its constructor is protected and reachable only from
                    // DrawingGroup.
                    var drawingConstructor = drawing.DefineDefaultConstructor(MethodAttributes.Family);
                    var drawingGroup = module.DefineType("System.Windows.Media.DrawingGroup", TypeAttributes.Public, drawing);
                    // DrawingGroup needs a public constructor that chains to the base so it can be
                    // created with new.
                    var il = drawingGroup.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes).GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Call, drawingConstructor);
                    il.Emit(OpCodes.Ret);
                    // The base type is created before the type derived from it.
                    drawing.CreateType();
                    drawingGroup.CreateType();
                }
                else
                {
                    module.DefineType("System.Windows.FrameworkElement", TypeAttributes.Public | TypeAttributes.Abstract).CreateType();
                    var converter = module.DefineType("System.Windows.Data.IValueConverter", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
                    foreach (var method in new[] { "Convert", "ConvertBack" })
                    {
                        // Same shape as IValueConverter: value, target type, parameter, culture,
                        // returning object.
                        converter.DefineMethod(method, MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot,
                            typeof(object), new[] { typeof(object), typeof(Type), typeof(object), typeof(CultureInfo) });
                    }

                    converter.CreateType();
                }

                // The assembly is written to disk under the test output folder, then loaded from
                // that path.
                var file = Path.Combine(Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "WpfTypeNames")).FullName, name.Name + ".dll");
                assembly.Save(file);
                return context.LoadFromAssemblyPath(file);
            };
        }
    }
}
