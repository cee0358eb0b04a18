/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
// Ta klasa została wygenerowana automatycznie za pomocą narzędzia StronglyTypedResourceBuilder.
// Klasa została wygenerowana za pomocą narzędzia takiego jak ResGen lub Visual Studio.
// Aby dodać lub usunąć składową, edytuj plik ResX i ponownie uruchom narzędzie ResGen
// z opcją /str lub ponownie utwórz projekt Visual Studio.
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ResourceStrings
{
    private static global::System.Resources.ResourceManager resourceManager;
    private static global::System.Globalization.CultureInfo resourceCulture;
    /// <summary>
    ///   Zwraca buforowane wystąpienie ResourceManager używane przez tę klasę.
    /// </summary>
    internal static global::System.Resources.ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(resourceManager, null))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(
              "QuaraNo.Resources", typeof(ResourceStrings).Assembly);
            resourceManager = temp;
        }
        return resourceManager;
    }
    /// <summary>
    ///   Przesłania właściwość CurrentUICulture bieżącego wątku dla wszystkich
    ///   przypadków przeszukiwania zasobów za pomocą tej wielkohierarchicznej klasy zasobów.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetCulture()
    {
        return resourceCulture;
    }
    internal static void SetCulture(global::System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }
    internal static string GetDefaultString()
    {
        return GetResourceManager().GetString("Description", resourceCulture);
    }
}
