// Plain stand-in for Zenject: a small working container written from this game's calls. The project
// context holds the game-wide bindings; each scene's context installs its installers and injects the
// scene's MonoBehaviours before their Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class InjectAttribute : Attribute { }

    public class Binding
    {
        internal Type concrete;
        internal object instance;
        internal bool single, nonLazy;

        public Binding FromInstance(object value)
        {
            instance = value;
            return this;
        }

        public Binding AsSingle()
        {
            single = true;
            return this;
        }

        public void NonLazy() => nonLazy = true;
    }

    public class DiContainer
    {
        readonly DiContainer parent;
        readonly Dictionary<Type, Binding> bindings = new Dictionary<Type, Binding>();

        public DiContainer(DiContainer parent = null) => this.parent = parent;

        public Binding Bind<T>() => bindings[typeof(T)] = new Binding { concrete = typeof(T) };

        public Binding BindInstance<T>(T instance) => Bind<T>().FromInstance(instance);

        public T Resolve<T>() => (T)Resolve(typeof(T));

        object Resolve(Type type)
        {
            if (!bindings.TryGetValue(type, out var b))
                return parent != null ? parent.Resolve(type) : throw new InvalidOperationException("Unable to resolve " + type.Name);
            if (b.instance != null) return b.instance;
            var ctor = b.concrete.GetConstructors().OrderByDescending(c => c.IsDefined(typeof(InjectAttribute))).First();
            var made = ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            Inject(made);
            if (b.single) b.instance = made;
            return made;
        }

        public void Inject(object target)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(all).Where(f => f.IsDefined(typeof(InjectAttribute))))
                    f.SetValue(target, Resolve(f.FieldType));
                foreach (var m in t.GetMethods(all).Where(m => m.IsDefined(typeof(InjectAttribute))))
                    m.Invoke(target, m.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            }
        }

        internal void Install(IEnumerable<MonoInstaller> installers)
        {
            foreach (var installer in installers)
            {
                installer.Container = this;
                installer.InstallBindings();
            }
            foreach (var b in bindings.Values.Where(b => b.nonLazy).ToList()) Resolve(b.concrete);
        }
    }

    public class MonoInstaller : MonoBehaviour
    {
        protected internal DiContainer Container { get; internal set; }
        public virtual void InstallBindings() { }
    }

    public class ProjectContext : MonoBehaviour
    {
        public static ProjectContext Instance { get; internal set; }
        public DiContainer Container { get; private set; }

        /// <summary>Host side: installs the installers on this object as the game-wide container.</summary>
        public void Install()
        {
            Instance = this;
            Container = new DiContainer();
            Container.Install(gameObject.GetComponents<MonoInstaller>());
        }
    }

    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public DiContainer Container { get; private set; }

        internal void Run(List<GameObject> sceneObjects)
        {
            Container = new DiContainer(ProjectContext.Instance?.Container);
            Container.Install(Installers);
            foreach (var b in sceneObjects.SelectMany(g => g.GetComponents<MonoBehaviour>())) Container.Inject(b);
        }
    }
}
