// The host's part of the engine stand-in (not an engine member): it holds the objects of the scene, sends the
// script messages in the engine's order, runs coroutines and frames, destroys at the end of the frame and loads
// scenes. play/ and the tests drive the game through RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal sealed class Messages
        {
            public Action Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;
        }

        static int s_NextId;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        // Enabled scripts by execution order, then in the order they were enabled (one enabled later runs later).
        static readonly SortedSet<MonoBehaviour> s_Live = new SortedSet<MonoBehaviour>(Comparer<MonoBehaviour>.Create(
            (a, b) => Order(a.GetType()) != Order(b.GetType()) ? Order(a.GetType()).CompareTo(Order(b.GetType())) : a.m_LiveOrder.CompareTo(b.m_LiveOrder)));
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
        static int s_Suppress;
        static float s_FixedAccum;
        static int? s_PendingScene;

        internal static float s_Time;
        internal static float s_DeltaTime;
        internal static int s_Frame;
        internal static bool BuildingAssets;
        internal static event Action FrameStarted;
        internal static event Action FixedStepStarted;
        internal static event Action Resetting;

        // True while a fixed step runs (FixedUpdate, fixed tweens, physics).
        internal static bool InFixedStep { get; private set; }

        /// <summary>Game time since the host started, in seconds.</summary>
        public static float GameTime
        {
            get { return s_Time; }
        }

        /// <summary>Called with the build index when the game loads a scene; play/ rebuilds it there.</summary>
        public static Action<int> SceneLoader;

        /// <summary>Set when the game calls Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Errors and exceptions logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Every line the game logged since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();

        // When false, Debug output is kept in Log but not printed.
        internal static bool PrintLog = true;

        internal static int NextId()
        {
            return ++s_NextId;
        }

        static int Order(Type t)
        {
            if (!s_Order.TryGetValue(t, out int o))
            {
                var a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
                s_Order[t] = o = a == null ? 0 : a.order;
            }
            return o;
        }

        // ---------------------------------------------------------------- the world

        /// <summary>Destroys every object, assets included, and starts time and randomness again.</summary>
        public static void Reset(int seed)
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                    DestroyNow(go);
            s_Objects.Clear();
            s_Live.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            DG.Tweening.DOTween.KillAll();
            s_Time = s_DeltaTime = s_FixedAccum = 0f;
            s_Frame = 0;
            s_PendingScene = null;
            QuitRequested = false;
            Errors.Clear();
            Log.Clear();
            Random.InitState(seed);
            Resetting?.Invoke();
        }

        /// <summary>Objects created inside build are assets (prefabs): they get no messages.</summary>
        public static void BuildAssets(Action build)
        {
            bool was = BuildingAssets;
            int first = s_Objects.Count;
            BuildingAssets = true;
            s_NewAssets.Clear();
            try
            {
                build();
            }
            finally
            {
                BuildingAssets = was;
            }
            foreach (var so in s_NewAssets)
                FillNulls(so);
            foreach (var go in s_Objects.Skip(first))
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour)
                        FillNulls(c);
        }

        static readonly List<ScriptableObject> s_NewAssets = new List<ScriptableObject>();

        /// <summary>A ScriptableObject asset, as the editor would create it.</summary>
        public static T NewAsset<T>(string name) where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.name = name;
            s_NewAssets.Add(so);
            return so;
        }

        /// <summary>
        /// Unloads the scene (objects kept by DontDestroyOnLoad stay), builds the new one, then wakes it: every
        /// Awake and OnEnable of the new objects, by execution order, before any Start.
        /// </summary>
        public static void LoadScene(Action build)
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && !go.m_IsAsset && go.m_Transform.m_Parent == null && !go.m_DontDestroy)
                    DestroyNow(go);
            int first = s_Objects.Count;
            s_Suppress++;
            try
            {
                build();
            }
            finally
            {
                s_Suppress--;
            }
            foreach (var go in s_Objects.Skip(first))
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour)
                        FillNulls(c);
            var created = s_Objects.Skip(first).Where(g => !g.m_Destroyed && !g.m_IsAsset && g.activeInHierarchy).ToList();
            foreach (var go in created)
                go.m_ActiveCached = true;
            var comps = created.SelectMany(g => g.m_Components).ToList();
            foreach (var c in comps.OrderBy(c => c is MonoBehaviour ? Order(c.GetType()) : 0))
                if (!c.m_Destroyed && c.m_GameObject.m_ActiveCached)
                    Wake(c);
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        // A new object is active in the scene at once, unless it is an asset or the scene is still being built.
        internal static void Created(GameObject go)
        {
            go.m_ActiveCached = s_Suppress == 0 && !go.m_IsAsset;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && !go.m_IsAsset)
                    yield return go;
        }

        /// <summary>A blank sprite of the given size in world units (the art is not drawn).</summary>
        public static Sprite NewSprite(string name, float width, float height)
        {
            return new Sprite { name = name, m_Size = new Vector2(width, height) };
        }

        /// <summary>A blank texture asset of the given size.</summary>
        public static Texture2D NewTexture(string name, int width, int height)
        {
            return new Texture2D { name = name, m_Width = width, m_Height = height };
        }

        /// <summary>Sets the tag that Camera.main looks for ("MainCamera").</summary>
        public static void SetTag(GameObject go, string tag)
        {
            go.m_Tag = tag;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            if (c is Transform t)
                go.m_Transform = t;
            go.m_Components.Add(c);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform))
                return ReplaceTransform(go, new RectTransform());
            if (typeof(Transform).IsAssignableFrom(type))
                return go.m_Transform;
            foreach (RequireComponent r in Attribute.GetCustomAttributes(type, typeof(RequireComponent), true))
                if (!r.m_Type.IsAbstract && go.m_Components.All(x => !r.m_Type.IsInstanceOfType(x)))
                    AddComponent(go, r.m_Type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (go.m_ActiveCached && s_Suppress == 0)
                Wake(c);
            return c;
        }

        static Transform ReplaceTransform(GameObject go, Transform t)
        {
            var old = go.m_Transform;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (var child in old.m_Children)
            {
                child.m_Parent = t;
                t.m_Children.Add(child);
            }
            go.m_Components[go.m_Components.IndexOf(old)] = t;
            t.m_GameObject = go;
            go.m_Transform = t;
            old.m_Destroyed = true;
            return t;
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        static MethodInfo Find(Type type, string name)
        {
            if (!s_Methods.TryGetValue(type, out var byName))
                s_Methods[type] = byName = new Dictionary<string, MethodInfo>();
            if (!byName.TryGetValue(name, out var mi))
            {
                for (var t = type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
                byName[name] = mi;
            }
            return mi;
        }

        static Action Bind(MonoBehaviour mb, string name)
        {
            var mi = Find(mb.GetType(), name);
            // A message method that takes parameters or returns a value gets no delegate, so a
            // Start that returns IEnumerator is never called here, unlike Unity, which runs such a
            // Start as a coroutine.
            if (mi == null || mi.GetParameters().Length != 0 || mi.ReturnType != typeof(void))
                return null;
            return (Action)Delegate.CreateDelegate(typeof(Action), mb, mi);
        }

        static Messages MessagesOf(MonoBehaviour mb)
        {
            if (mb.m_Messages == null)
            {
                mb.m_Messages = new Messages
                {
                    Awake = Bind(mb, "Awake"),
                    OnEnable = Bind(mb, "OnEnable"),
                    Start = Bind(mb, "Start"),
                    FixedUpdate = Bind(mb, "FixedUpdate"),
                    Update = Bind(mb, "Update"),
                    LateUpdate = Bind(mb, "LateUpdate"),
                    OnDisable = Bind(mb, "OnDisable"),
                    OnDestroy = Bind(mb, "OnDestroy"),
                };
            }
            return mb.m_Messages;
        }

        static void Call(Action a)
        {
            if (a == null)
                return;
            try
            {
                a();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>Logs an exception as the engine's console does (the host's part, for the editor's menu).</summary>
        public static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Sends a message with one argument (collisions, triggers) to every script on the object.</summary>
        internal static void SendMessage(GameObject go, string name, object arg)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_Destroyed || !mb.m_Awoken)
                    continue;
                var mi = Find(mb.GetType(), name);
                if (mi == null)
                    continue;
                try
                {
                    mi.Invoke(mb, mi.GetParameters().Length == 0 ? null : new[] { arg });
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        internal static void SendMessage(GameObject go, string name)
        {
            bool received = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_Destroyed)
                    continue;
                var mi = Find(mb.GetType(), name);
                if (mi == null || mi.GetParameters().Length != 0)
                    continue;
                received = true;
                try
                {
                    mi.Invoke(mb, null);
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            if (!received)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb))
            {
                c.HostEnable();
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(MessagesOf(mb).Awake);
            }
            SendEnable(mb);
        }

        static void SendEnable(MonoBehaviour mb)
        {
            if (mb.m_Enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.m_GameObject.m_ActiveCached)
            {
                mb.m_EnableSent = true;
                mb.m_LiveOrder = NextId();
                s_Live.Add(mb);
                Call(MessagesOf(mb).OnEnable);
            }
        }

        static void SendDisable(MonoBehaviour mb)
        {
            if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                s_Live.Remove(mb);
                Call(MessagesOf(mb).OnDisable);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.m_Awoken && mb.m_GameObject.m_ActiveCached)
            {
                if (mb.m_Enabled)
                    SendEnable(mb);
                else
                    SendDisable(mb);
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable where an object's active state in the scene changed.</summary>
        internal static void RefreshActive(GameObject go)
        {
            if (s_Suppress > 0 || go == null)
                return;
            bool want = !go.m_Destroyed && !go.m_IsAsset && go.activeInHierarchy;
            if (want != go.m_ActiveCached)
            {
                go.m_ActiveCached = want;
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed || go.m_ActiveCached != want)
                        continue;
                    if (want)
                        Wake(c);
                    else if (c is MonoBehaviour mb)
                    {
                        SendDisable(mb);
                        StopCoroutines(mb);
                    }
                    else
                        c.HostDisable();
                }
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
                RefreshActive(child.m_GameObject);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine(mb, routine);
            if (!mb.m_GameObject.m_ActiveCached)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                co.m_Done = true;
                return co;
            }
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in s_Coroutines)
                if (co.m_Owner == mb)
                    co.m_Done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    moved = false;
                    co.m_Stack.Clear();
                }
                if (co.m_Done)
                    break;
                if (!moved)
                {
                    if (co.m_Stack.Count > 0)
                        co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                        foreach (var waiting in s_Coroutines.ToArray())
                            if (waiting.m_Wait == co && !waiting.m_Done)
                                Step(waiting);
                    }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                if (y is Coroutine child && child.m_Done)
                    continue;
                co.m_Wait = y;
                co.m_YieldFrame = s_Frame;
                break;
            }
        }

        /// <summary>
        /// Only RunFrame runs this pass, after Update and after LateUpdate, and no fixed step does,
        /// whereas Unity also resumes coroutines waiting on WaitForFixedUpdate right after
        /// FixedUpdate.
        /// </summary>
        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                    continue;
                if (!co.m_Owner || !co.m_Owner.m_GameObject.m_ActiveCached)
                {
                    co.m_Done = true;
                    continue;
                }
                if (co.m_Wait is Coroutine)
                    continue;
                if (endOfFrame ? co.m_Wait is WaitForEndOfFrame : !(co.m_Wait is WaitForEndOfFrame) && co.m_YieldFrame < s_Frame)
                {
                    co.m_Wait = null;
                    Step(co);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj, float t)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, s_Time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.m_ActiveCached)
                {
                    go.m_ActiveSelf = false;
                    RefreshActive(go);
                }
                SendDestroy(go);
                if (go.m_Transform.m_Parent != null)
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    SendDisable(mb);
                    StopCoroutines(mb);
                    if (mb.m_Awoken)
                        Call(MessagesOf(mb).OnDestroy);
                }
                else if (c.m_GameObject.m_ActiveCached)
                    c.HostDisable();
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
                obj.m_Destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                {
                    StopCoroutines(mb);
                    Call(MessagesOf(mb).OnDestroy);
                }
            foreach (var child in go.m_Transform.m_Children.ToArray())
                SendDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb)
                    s_Live.Remove(mb);
            }
            foreach (var child in go.m_Transform.m_Children)
                MarkDestroyed(child.m_GameObject);
            s_Objects.Remove(go);
        }

        static void ProcessDestroys()
        {
            var due = s_DestroyQueue.Where(p => p.Value <= s_Time + 1e-5f).ToList();
            s_DestroyQueue.RemoveAll(p => p.Value <= s_Time + 1e-5f);
            foreach (var p in due)
                if (p.Key)
                    DestroyNow(p.Key);
        }

        // ---------------------------------------------------------------- frames

        /// <summary>The scenes in build order; the game's first is "Boot" (the host's part).</summary>
        public static readonly string[] SceneNames = { "Boot" };

        internal static int SceneIndex(string name)
        {
            return Array.IndexOf(SceneNames, name);
        }

        internal static void RequestScene(int index)
        {
            s_PendingScene = index;
        }

        /// <summary>
        /// Runs one frame of deltaTime seconds: the fixed steps that fall due (FixedUpdate, fixed tweens,
        /// physics), then Update, coroutines, tweens, LateUpdate, end-of-frame coroutines, destroys and a
        /// pending scene load.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            s_Frame++;
            s_DeltaTime = deltaTime;
            s_Time += deltaTime;
            FrameStarted?.Invoke();
            s_FixedAccum += deltaTime;
            // deltaTime is taken as given with no cap, so one long frame runs every fixed step
            // that has fallen due, whereas Unity clamps a frame's time to Time.maximumDeltaTime,
            // which also limits the fixed steps it runs.
            while (s_FixedAccum + 1e-5f >= Time.fixedDeltaTime)
            {
                s_FixedAccum -= Time.fixedDeltaTime;
                FixedStep();
            }
            RunStarts();
            foreach (var mb in s_Live.ToArray())
                if (mb.m_EnableSent && mb.m_Started)
                    Call(MessagesOf(mb).Update);
            ResumeCoroutines(false);
            ParticleSystem.Tick(deltaTime);
            DG.Tweening.Core.TweenManager.Update(DG.Tweening.UpdateType.Normal, deltaTime);
            foreach (var mb in s_Live.ToArray())
                if (mb.m_EnableSent && mb.m_Started)
                    Call(MessagesOf(mb).LateUpdate);
            ResumeCoroutines(true);
            ProcessDestroys();
            if (s_PendingScene.HasValue)
            {
                int index = s_PendingScene.Value;
                s_PendingScene = null;
                if (SceneLoader == null)
                    Debug.LogError("No scene loader for build index " + index);
                else
                    SceneLoader(index);
            }
        }

        static void FixedStep()
        {
            InFixedStep = true;
            try
            {
                FixedStepStarted?.Invoke();
                RunStarts();
                foreach (var mb in s_Live.ToArray())
                    if (mb.m_EnableSent && mb.m_Started)
                        Call(MessagesOf(mb).FixedUpdate);
                DG.Tweening.Core.TweenManager.Update(DG.Tweening.UpdateType.Fixed, Time.fixedDeltaTime);
                if (Physics2D.autoSimulation)
                    Physics2D.Simulate(Time.fixedDeltaTime);
            }
            finally
            {
                InFixedStep = false;
            }
        }

        static void RunStarts()
        {
            foreach (var mb in s_Live.ToArray())
            {
                if (!mb.m_Started && mb.m_EnableSent)
                {
                    mb.m_Started = true;
                    Call(MessagesOf(mb).Start);
                }
            }
        }
    }
}
