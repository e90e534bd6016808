/*
 * Drives the text box through the container the way the designer does: each test resolves the
 * factory by its key, creates a box and runs one frame so Start has run, then clicks the input
 * field, writes the editor window's input, invokes the close button or changes the runtime mode,
 * and checks the box's properties, the window and the focus. xUnit builds a new instance, and so a
 * new container, for every test, but GameObject.All, EventSystem.current and the editor inspector
 * are static and carry over from one test to the next. The helpers reach the window by child
 * names, so they follow the layout built by RichTextEditorInspector.CreateWindow.
 */
using System.Reflection;
using Autofac;
using Common;
using Common._3dpControl;
using OwnBuilt.UI;
using RichText.InputField;
using TextBoxControl;
using Tomato.Modularity;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityScrollbar;
using Xunit;
using Box = TextBoxControl.TextBoxControl;
using FitMode = UnityEngine.UI.ContentSizeFitter.FitMode;
using Object = UnityEngine.Object;

namespace TextBoxTests;

// One class, so the tests run one at a time: the engine stand-in and the editor window are static.
public class TextBoxTests
{
    private static readonly Assembly[] Assemblies = { typeof(Box).Assembly, typeof(IControl).Assembly };
    private readonly IContainer _container = DependencyInjection.Build(Assemblies);

    private Box NewBox()
    {
        // One frame runs so that each new behaviour's Start has run before a test touches the box.
        var box = (Box)_container.ResolveKeyed<IControlFactory>("TextBoxControl").Create();
        MonoBehaviour.RunFrame();
        return box;
    }

    /// <summary>
    /// Null when no window is open, since Find returns null for a missing child.
    /// </summary>
    private static Transform Window(Box box) => box.transform.Find("RichTextEditor");

    private static void Click(Box box) => box.GetComponent<RichInputField>().OnPointerDown();

    private static void Close(Box box) =>
        Window(box).Find("TextEditor/TitlePanel/CloseButton").GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void StartupInitializesTheModule()
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        ModuleManager.InitializeModules(Assemblies);
        Console.SetOut(console);
        Assert.Contains("Module <TextBox> Initialize", output.ToString());
    }

    [Fact]
    public void CatalogListsTheTextBoxAmongFundamentalControls()
    {
        var info = _container.ResolveKeyed<IControlInfo>("TextBoxControl");
        var catalog = info.GetType().GetCustomAttribute<ControlCatalogAttribute>();
        Assert.Equal(ControlCatalogAttribute.CatalogType.Fundamental, catalog.Type);
        Assert.Equal(("TextBoxControl", "文本区域", "文本区域", "Text"),
            (info.Type, info.ControlName, info.Tooltip, info.ThumbnailTexture.name));
    }

    [Fact]
    public void CreateMountsTheTextAndScrollbarControls()
    {
        var box = NewBox();
        // Create fills the template's Text and Scrollbar children: the text control is marked
        // internal, the scrollbar hides SliderSize from the inspector, and the field's vertical
        // scrollbar is that child's Scrollbar.
        Assert.True(box.transform.Find("Text").GetComponent<RichTextControl.RichTextControl>().IsInternalControl);
        var scrollbar = box.transform.Find("Scrollbar");
        Assert.Contains("SliderSize", scrollbar.GetComponent<UnityScrollBar>().HiddenInspectorProperties);
        Assert.Same(scrollbar.GetComponent<Scrollbar>(), box.GetComponent<RichInputField>().verticalScrollbar);
    }

    [Fact]
    public void MountRejectsANullOrIncompleteTemplate()
    {
        var factory = _container.ResolveKeyed<IControlFactory>("TextBoxControl");
        Assert.Throws<ArgumentNullException>(() => factory.Mount(null));
        var template = new GameObject("TextBox", typeof(RichInputField));
        // A template without the Text and Scrollbar children fails when Mount looks them up.
        Assert.Throws<NullReferenceException>(() => factory.Mount(template));
        // Destroying removes the template from GameObject.All, so it gets no Start or Update in a
        // later test's frames.
        Object.DestroyImmediate(template);
    }

    [Fact]
    public void InputSettingsReachTheField()
    {
        var box = NewBox();
        var field = box.GetComponent<RichInputField>();
        box.Text = "hi";
        box.CharacterLimit = -5;
        box.Asterisk = "#$";
        // Expected: a negative limit becomes 0, and only the first character of the asterisk is
        // kept, so "#$" gives "#".
        Assert.Equal(("hi", 0, "#", '#'), (field.Text, field.CharacterLimit, box.Asterisk, field.AsteriskChar));
        // An empty asterisk is stored as the property's value but leaves the field's character at
        // '#'.
        box.Asterisk = "";
        Assert.Equal(("", '#'), (box.Asterisk, field.AsteriskChar));
    }

    [Fact]
    public void CaretBlinkRateIsClamped()
    {
        var box = NewBox();
        box.CaretBlinkRate = 5;
        // The rate is clamped to 0..4: 5 gives 4 and -1 gives 0.
        Assert.Equal(4, box.GetComponent<RichInputField>().CaretBlinkRate);
        box.CaretBlinkRate = -1;
        Assert.Equal(0, box.GetComponent<RichInputField>().CaretBlinkRate);
    }

    [Fact]
    public void LayoutNeverScrollsAndFitsTogether()
    {
        var box = NewBox();
        var field = box.GetComponent<RichInputField>();
        var fitter = field.ContentSizeFitter;
        box.Content = Box.ContentMode.Vertical;
        // Vertical turns scrolling on and the fitter off, Fit does the reverse, and None turns
        // both off.
        Assert.Equal((true, false), (field.vertical, fitter.enabled));
        box.Content = Box.ContentMode.Fit;
        Assert.Equal((false, true), (field.vertical, fitter.enabled));
        box.Content = Box.ContentMode.None;
        Assert.Equal((false, false), (field.vertical, fitter.enabled));
        box.VerticalFit = FitMode.PreferredSize;
        box.HorizontalFit = FitMode.MinSize;
        // Setting one fit axis resets the other to Unconstrained, so only the axis set last keeps
        // its mode.
        Assert.Equal((FitMode.MinSize, FitMode.Unconstrained), (fitter.horizontalFit, fitter.verticalFit));
        box.VerticalFit = FitMode.PreferredSize;
        Assert.Equal((FitMode.Unconstrained, FitMode.PreferredSize), (fitter.horizontalFit, fitter.verticalFit));
    }

    [Fact]
    public void ClickOpensTheEditorUnlessReadOnlyOrNotInteractable()
    {
        var box = NewBox();
        Click(box);
        // An open window takes the focus on its own input field.
        Assert.Same(Window(box).Find("TextEditor/InputField").gameObject, EventSystem.current.currentSelectedGameObject);
        Close(box);
        box.ReadOnly = true;
        Click(box);
        // A read-only box opens no window and keeps the focus itself.
        Assert.Null(Window(box));
        Assert.Same(box.gameObject, EventSystem.current.currentSelectedGameObject);
        box.ReadOnly = false;
        box.GetComponent<RichInputField>().interactable = false;
        // The selection is cleared first, so the check below shows that this click selected the
        // box.
        EventSystem.current.SetSelectedGameObject(null);
        Click(box);
        Assert.Null(Window(box));
        Assert.Same(box.gameObject, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void TypedTextIsWrittenBackAndAClosedWindowIsBuiltAnew()
    {
        var box = NewBox();
        box.Text = "old";
        Click(box);
        var input = Window(box).Find("TextEditor/InputField").GetComponent<RichInputField>();
        Assert.Equal("old", input.Text);
        input.Text = "new";
        MonoBehaviour.RunFrame();
        Assert.Equal("new", box.Text);
        var first = Window(box);
        Close(box);
        // Assert.Null would check the reference, while the Object == operator counts the destroyed
        // window as null.
        Assert.True(first == null);
        Click(box);
        // A click after closing builds a new window instead of reusing the destroyed one.
        Assert.NotSame(first, Window(box));
        Object.DestroyImmediate(box.gameObject);
        var other = NewBox();
        Click(other);
        Assert.NotNull(Window(other));
        // A click on a second box while the window is open moves the window, and its write-back, there.
        var second = NewBox();
        Click(second);
        Window(second).Find("TextEditor/InputField").GetComponent<RichInputField>().Text = "second";
        MonoBehaviour.RunFrame();
        // The first box keeps its empty text and loses its window to the second.
        Assert.Equal(("", "second", null), (other.Text, second.Text, Window(other)));
        Close(second);
    }

    [Fact]
    public void ExtendItemsAreShownWithoutDuplicatesOrRemovedOnes()
    {
        var box = NewBox();
        var bold = new TextEditor.TextEditorExtendItem("bold");
        box.Editor.AddExtendItem(bold);
        box.Editor.AddExtendItem(bold);
        box.Editor.AddExtendItem(new TextEditor.TextEditorExtendItem("link"));
        box.Editor.AddExtendItem(new TextEditor.TextEditorExtendItem("link"));
        box.Editor.RemoveExtendItem("link");
        box.Editor.RemoveExtendItem("unknown");
        Click(box);
        Assert.Equal(new[] { "bold", "link" }, Window(box).Find("TextEditor").GetComponent<TextEditor>().ShownItems);
        Close(box);
    }

    [Fact]
    public void RuntimeModeChangeHidesTheWindowUntilTheBoxIsDestroyed()
    {
        var box = NewBox();
        var runtime = _container.Resolve<IRuntime>();
        Click(box);
        runtime.Mode = RuntimeMode.Run;
        // Run mode hides the window rather than destroying it, so Close still finds its button.
        Assert.False(Window(box).gameObject.activeSelf);
        Close(box);
        Object.DestroyImmediate(box.gameObject);
        // A box that still listened would build a new window here.
        runtime.Mode = RuntimeMode.Design;
        Assert.Null(TextBoxEditor.Inspector);
    }

    [Fact]
    public void SkinMapsPanelSkinsOntoTheBoxAndSkinsTheScrollbar()
    {
        var box = NewBox();
        var suite = (TextBoxSkinSuite)_container.ResolveKeyed<SkinSuiteBase>(typeof(Box));
        suite.TextBoxSkinDefine = new TextBoxSkinDefine { PanelNormal = "n", PanelPressed = "p", PanelDisabled = "d" };
        suite.Apply(box.gameObject);
        var selectable = box.ControlSelectable;
        // PanelNormal maps to Highlight, PanelPressed to Pressed and PanelDisabled to Disable.
        Assert.Equal(("n", "p", "d"), (selectable.Highlight, selectable.Pressed, selectable.Disable));
        var scrollbar = box.transform.Find("Scrollbar").gameObject;
        // The scrollbar child is skinned by registering it with a UnityScrollBarSkinSuite in the
        // suite's Skins list.
        Assert.Contains(suite.Skins, skin => skin.Target == scrollbar && skin.Suite is UnityScrollBarSkinSuite);
    }
}
