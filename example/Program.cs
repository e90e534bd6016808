// The designer's part, and no more: builds the container, initializes the modules, prints the
// catalog, creates one text box and skins it, then runs one command a line (see README.md), with a
// frame and a status line after each.
using System.Reflection;
using Autofac;
using Common;
using Common._3dpControl;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using OwnBuilt.UI;
using RichText.InputField;
using Tomato.Modularity;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Box = TextBoxControl.TextBoxControl;

// Both assemblies are scanned twice: by Build for classes marked [Register] and by
// InitializeModules for classes marked [Module] that are not on demand.
Assembly[] assemblies = { typeof(Box).Assembly, typeof(IControl).Assembly };
var container = DependencyInjection.Build(assemblies);
ModuleManager.InitializeModules(assemblies);
// The ?. prints an empty catalog type for a control info that has no ControlCatalogAttribute.
foreach (var info in container.Resolve<IEnumerable<IControlInfo>>())
    Console.WriteLine($"catalog {info.GetType().GetCustomAttribute<ControlCatalogAttribute>()?.Type}: " +
                      $"{info.Type} {info.ControlName} ({info.Tooltip}), thumbnail {info.ThumbnailTexture.name}");

var box = (Box)container.ResolveKeyed<IControlFactory>("TextBoxControl").Create();
container.ResolveKeyed<SkinSuiteBase>(typeof(Box)).Apply(box.gameObject);
// Items are cached by name, so repeating "extend bold" passes the same item object again instead
// of a new one.
var items = new Dictionary<string, TextEditor.TextEditorExtendItem>();

// Find gives null when no window is open, so "type" and "close" then fail with this error instead
// of a NullReferenceException.
Transform Window() => box.transform.Find("RichTextEditor") ?? throw new InvalidOperationException("no editor window");
// "set" searches public instance properties only, while "get" also reaches non-public ones.
PropertyInfo Property(string name, BindingFlags visibility = BindingFlags.Public) =>
    typeof(Box).GetProperty(name, BindingFlags.Instance | visibility)
    ?? throw new MissingMemberException("TextBoxControl", name);

string line;
while ((line = Console.ReadLine()) != null)
{
    // Only the first space splits: the line set Text "a b" gives the command set and the argument
    // Text "a b", spaces kept.
    var words = line.Split(' ', 2);
    var argument = words.Length > 1 ? words[1] : "";
    var result = "";
    try
    {
        switch (words[0])
        {
            case "set":
                // A missing JSON value leaves setting with one element, so setting[1] throws and
                // the error is printed like any other.
                var setting = argument.Split(' ', 2);
                var property = Property(setting[0]);
                property.SetValue(box, JsonConvert.DeserializeObject(setting[1], property.PropertyType));
                break;
            case "get":
                // StringEnumConverter prints enum values by name instead of by number.
                result = $"{argument}={JsonConvert.SerializeObject(Property(argument, BindingFlags.Public | BindingFlags.NonPublic).GetValue(box), new StringEnumConverter())} ";
                break;
            case "click":
                // Going through OnPointerDown lets the box's HookPointerDownFunc take the click
                // first.
                box.GetComponent<RichInputField>().OnPointerDown();
                break;
            case "type":
                Window().Find("TextEditor/InputField").GetComponent<RichInputField>().Text = argument;
                break;
            case "close":
                Window().Find("TextEditor/TitlePanel/CloseButton").GetComponent<Button>().onClick.Invoke();
                break;
            case "extend":
                box.Editor.AddExtendItem(items.TryGetValue(argument, out var item) ? item : items[argument] = new(argument));
                break;
            case "unextend":
                box.Editor.RemoveExtendItem(argument);
                break;
            case "mode":
                container.Resolve<IRuntime>().Mode = Enum.Parse<RuntimeMode>(argument);
                break;
            default:
                throw new ArgumentException($"unknown command '{words[0]}'");
        }
    }
    catch (Exception e)
    {
        // PropertyInfo.SetValue and GetValue wrap an exception from the accessor in
        // TargetInvocationException, so the inner one is printed instead.
        e = (e as TargetInvocationException)?.InnerException ?? e;
        result = $"{e.GetType().Name}: {e.Message} ";
    }

    // A frame runs after every command, failed ones too, so Start and Update see the change before
    // the status line.
    MonoBehaviour.RunFrame();
    // Looked up directly, not through Window(), because having no window is a normal state, shown
    // as none.
    var window = box.transform.Find("RichTextEditor");
    var shown = window == null ? "none"
        : $"{(window.gameObject.activeSelf ? "open" : "hidden")} [{string.Join(", ", window.Find("TextEditor").GetComponent<TextEditor>().ShownItems)}]";
    Console.WriteLine($"{result}text={JsonConvert.SerializeObject(box.Text)} window={shown} " +
                      $"focus={EventSystem.current.currentSelectedGameObject?.name ?? "none"}");
}

UnityEngine.Object.DestroyImmediate(box.gameObject);
