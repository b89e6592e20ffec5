// Stand-in for the dashboard's SDK: the members that the widget and the host stand-in call.
using System.Reflection;
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Dashik.Sdk.Models;
using Dashik.Sdk.Widgets;

namespace Dashik.Sdk.Abstract
{
    public interface IWidget
    {
        string Header { get; }
        Control Control { get; }
        Task InitializeAsync(WidgetInitInfo initInfo, CancellationToken cancellationToken = default);
    }

    public interface IWidgetSettings
    {
        object Settings { get; }
        Type SettingsType { get; }
        IReadOnlyList<SettingsSection> GetSections();
    }

    public interface IWidgetUpdate
    {
        Task UpdateAsync(CancellationToken cancellationToken);
    }
}

namespace Dashik.Sdk.Models
{
    public class SettingsSection
    {
    }

    public class WidgetInitInfo(string settingsJson)
    {
        public T GetSettings<T>() where T : new() =>
            string.IsNullOrEmpty(settingsJson) ? new T() : JsonSerializer.Deserialize<T>(settingsJson);
    }
}

namespace Dashik.Sdk.Widgets
{
    public enum WidgetCategory
    {
        Content,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WidgetInfoAttribute : Attribute
    {
        public WidgetInfoAttribute(string id, string name)
        {
        }

        public WidgetCategory Category { get; set; }
        public string Description { get; set; }
        public Type SettingsType { get; set; }
        public Type InfoType { get; set; }
    }

    public class WidgetInfo
    {
        public WidgetInfo(WidgetInfoAttribute infoAttribute, Type widgetType)
        {
        }

        public IImage Icon { get; protected set; }
    }
}

namespace Dashik.Sdk.Mvvm
{
    public interface IMvvmService
    {
        Window GetMainWindow();
    }
}

namespace Dashik.Sdk.Utils
{
    public static class ImageUtils
    {
        private static readonly HttpClient Http = new();

        public static async Task<Bitmap> LoadFromWeb(string url) =>
            new Bitmap(new MemoryStream(await Http.GetByteArrayAsync(url)));
    }

    public static class EmbeddedResourceUtils
    {
        public static Bitmap GetAsBitmap(Assembly assembly, string name) =>
            new Bitmap(assembly.GetManifestResourceStream(name));
    }
}
