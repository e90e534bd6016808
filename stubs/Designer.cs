// Stand-in for the designer that hosts the module: its container, control base class, catalog,
// runtime, skins, inspector attributes and module loading. Only what the module calls, kept plain.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using RichTextControl.NewEditor;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;

namespace Autofac
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(Type serviceType, Type key = null, string instanceKey = null)
        {
            ServiceType = serviceType;
            Key = (object)key ?? instanceKey;
        }

        public Type ServiceType { get; }

        public object Key { get; }
    }
}

namespace Common
{
    public interface IControlInfo
    {
        string Type { get; }
        Texture2D ThumbnailTexture { get; }
        string Tooltip { get; }
        string ControlName { get; }
    }

    public class ControlCatalogAttribute : Attribute
    {
        public CatalogType Type { get; set; }

        public enum CatalogType
        {
            Fundamental,
        }
    }

    public static class ResourceLoader
    {
        /// <summary>A blank placeholder texture under the thumbnail's name.</summary>
        public static Texture2D GetThumbnail(string name) => new() { name = name };
    }

    public enum RuntimeMode
    {
        Design,
        Run,
    }

    public interface IRuntime
    {
        RuntimeMode Mode { get; set; }
        event Action<RuntimeMode> RuntimeContextChangedEvent;
    }

    public class Runtime : IRuntime
    {
        private RuntimeMode _mode;

        public RuntimeMode Mode
        {
            get => _mode;
            set => RuntimeContextChangedEvent?.Invoke(_mode = value);
        }

        public event Action<RuntimeMode> RuntimeContextChangedEvent;
    }

    public static class SetPropertyUtility
    {
        /// <summary>Stores the value; false when it is unchanged.</summary>
        public static bool SetProperty<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            return true;
        }
    }
}

namespace Common._3dpControl
{
    public interface IControl
    {
    }

    public interface IControlFactory
    {
        IControl Create();
        IControl Mount(GameObject controlTemplate);
    }

    public abstract class Control : MonoBehaviour, IControl
    {
        public List<string> HiddenInspectorProperties { get; } = new();

        protected void Awake() => OnAwake();

        protected void Start() => OnStart();

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public void HideInspectorProperty(string propertyName) => HiddenInspectorProperties.Add(propertyName);
    }

    public static class ControlExtensions
    {
        public static T AddComponentAndInitialize<T>(this GameObject gameObject) where T : Control =>
            gameObject.AddComponent<T>();
    }

    public static class DependencyInjection
    {
        public static IContainer Container { get; private set; }

        /// <summary>
        /// Registers each [Register] class of the assemblies as its service and under its key, one
        /// runtime and the resources, and puts the editor window's prefab into Resources.
        /// </summary>
        public static IContainer Build(params Assembly[] assemblies)
        {
            var builder = new ContainerBuilder();
            foreach (var type in assemblies.SelectMany(a => a.GetTypes()))
            foreach (var register in type.GetCustomAttributes<RegisterAttribute>())
            {
                var registration = builder.RegisterType(type).As(register.ServiceType);
                if (register.Key != null) registration.Keyed(register.Key, register.ServiceType);
            }

            builder.RegisterType<Runtime>().As<IRuntime>().SingleInstance();
            builder.RegisterType<DesignerResources>().As<IResources>();
            Resources.Prefabs["GUIFactory/Controls/Inspector/RichTextEditor"] = RichTextEditorInspector.CreateWindow;
            return Container = builder.Build();
        }
    }
}

namespace UICommon._3dpControl
{
    public interface IResources
    {
    }

    public class DesignerResources : IResources
    {
    }

    public abstract class SkinSuiteBase
    {
        public virtual string DefaultIdentifier { get; set; }

        /// <summary>The skins this suite registered: each target with its suite.</summary>
        public List<(GameObject Target, SkinSuiteBase Suite)> Skins { get; } = new();

        public void Apply(GameObject target) => OnApply(target);

        protected abstract void OnApply(GameObject target);

        protected void RegisterAsSkin(GameObject target, SkinSuiteBase suite)
        {
            Skins.Add((target, suite));
            suite.Apply(target);
        }
    }
}

namespace UICommon._3dpControl.ControlTransition
{
    public class ControlSelectable
    {
        public ControlSelectable(Selectable selectable)
        {
        }

        public string Highlight { get; set; }

        public string Pressed { get; set; }

        public string Disable { get; set; }
    }

    public class SelectableSkinSuite : SkinSuiteBase
    {
        private readonly ControlSelectable _selectable;

        public SelectableSkinSuite(ControlSelectable selectable) => _selectable = selectable;

        public string Highlight { get; set; }

        public string Pressed { get; set; }

        public string Disable { get; set; }

        protected override void OnApply(GameObject target)
        {
            _selectable.Highlight = Highlight;
            _selectable.Pressed = Pressed;
            _selectable.Disable = Disable;
        }
    }
}

namespace UICommon.Serialize
{
    public class DefaultValueClassAttribute : Attribute
    {
    }

    public class UIDefaultValueAttribute : Attribute
    {
        public UIDefaultValueAttribute(Type type, params float[] values)
        {
        }
    }
}

namespace Inspector.UI
{
    public class InspectorLabelAttribute : Attribute
    {
        public InspectorLabelAttribute(string label)
        {
        }
    }

    public class HideIn_InspectorAttribute : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace Tomato.Exceptions
{
    public class NotFoundComponentException : Exception
    {
        public NotFoundComponentException(string message) : base(message)
        {
        }
    }
}

namespace Tomato.Modularity
{
    public class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }

        public bool OnDemand { get; set; }
    }

    public interface IModule
    {
        void Initialize(object parameter);
    }

    public static class ModuleManager
    {
        /// <summary>Initializes every module of the assemblies that is not on demand.</summary>
        public static void InitializeModules(params Assembly[] assemblies)
        {
            foreach (var type in assemblies.SelectMany(a => a.GetTypes()))
                if (type.GetCustomAttribute<ModuleAttribute>() is { OnDemand: false })
                    ((IModule)Activator.CreateInstance(type)).Initialize(null);
        }
    }
}
