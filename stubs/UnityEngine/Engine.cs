// Stand-in for the engine's player loop: the scene table, scene loading, the life cycle, one frame per call at a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Plays the engine player's part: the start and the tests hand it the scene table, load a scene
    /// and run frames. Each frame advances Time by <see cref="FrameStep"/>, then runs Start, Update,
    /// coroutines, Invoke, LateUpdate, OnPostRender on the cameras' scripts, end-of-frame coroutines and the pending Destroy calls.
    /// </summary>
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;
        const int FillDepth = 3;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static Dictionary<string, Type[][]> sceneTable = new Dictionary<string, Type[][]>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static bool quitPending;

        internal static int CurrentSceneId;
        internal static bool Building;

        public static string ActiveSceneName { get; private set; } = "";

        /// <summary>Raised while a scene is built, after its scripts' objects are made: the start adds what the scene
        /// holds besides scripts (objects placed by the scene, such as the ground).</summary>
        public static event Action<string> SceneBuilding;

        /// <summary>Set by Application.Quit: the start stops running frames.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The objects that stand in each scene: per object its components, the object named after the first.</summary>
        public static void SetSceneTable(IDictionary<string, Type[][]> table)
        {
            sceneTable = new Dictionary<string, Type[][]>(table);
        }

        static Dictionary<string, Type[]> prefabTable = new Dictionary<string, Type[]>();

        /// <summary>What the project's prefabs carry beyond the class their name gives: a path, or a folder ending
        /// in '/', to the components on the prefab's root.</summary>
        public static void SetPrefabTable(IDictionary<string, Type[]> table)
        {
            prefabTable = new Dictionary<string, Type[]>(table);
        }

        static Dictionary<string, Type[]> referenceTable = new Dictionary<string, Type[]>();
        static Dictionary<string, int> arrayTable = new Dictionary<string, int>();

        /// <summary>What a scene's or prefab's references hold where the field's own type can't say: "Class.field" to
        /// the components of the object it refers to, the first being the field's concrete type (an abstract cell
        /// type) or, for a GameObject field, what the object carries; and to the number of elements of an array or
        /// list field.</summary>
        public static void SetReferenceTable(IDictionary<string, Type[]> types, IDictionary<string, int> arraySizes)
        {
            referenceTable = new Dictionary<string, Type[]>(types);
            arrayTable = new Dictionary<string, int>(arraySizes);
        }

        static Dictionary<string, string> valueTable = new Dictionary<string, string>();

        /// <summary>The values a scene or prefab gives its objects' plain fields: "Class.field" to the value.</summary>
        public static void SetValueTable(IDictionary<string, string> table)
        {
            valueTable = new Dictionary<string, string>(table);
        }

        static Dictionary<string, string> animationEventTable = new Dictionary<string, string>();
        static readonly List<(Animator animator, float due, string method)> animationEvents = new List<(Animator, float, string)>();
        public const float AnimationClipLength = 1f;

        /// <summary>The events at the end of the scene's animation clips: "object.state" (the Animator's object and the
        /// state it plays) to the method the event calls, on the first object up from the Animator's that has it.</summary>
        public static void SetAnimationEventTable(IDictionary<string, string> table)
        {
            animationEventTable = new Dictionary<string, string>(table);
        }

        internal static void AnimatorEntered(Animator animator)
        {
            animationEvents.RemoveAll(e => e.animator == animator);
            string method;
            if (animationEventTable.TryGetValue(animator.name + "." + animator.CurrentState, out method))
                animationEvents.Add((animator, Time.time + AnimationClipLength, method));
        }

        static void RunAnimationEvents()
        {
            foreach (var e in animationEvents.ToArray())
            {
                if (!e.animator) animationEvents.Remove(e);
                if (!e.animator || e.due > Time.time + 1e-4f || !e.animator.isActiveAndEnabled) continue;
                animationEvents.Remove(e);
                for (Transform t = e.animator.transform; t != null; t = t.parent)
                {
                    var receivers = t.GetComponents<MonoBehaviour>().Where(mb => Has(mb, e.method)).ToList();
                    foreach (MonoBehaviour mb in receivers) Invoke(mb, e.method);
                    if (receivers.Count > 0) break;
                }
            }
        }

        static Dictionary<string, KeyValuePair<Type, string>> listenerTable = new Dictionary<string, KeyValuePair<Type, string>>();

        /// <summary>The persistent listeners a scene or prefab wires to its UnityEvent fields: "Class.field" to the
        /// component (on the object or a parent) and its method that the event calls.</summary>
        public static void SetListenerTable(IDictionary<string, KeyValuePair<Type, string>> table)
        {
            listenerTable = new Dictionary<string, KeyValuePair<Type, string>>(table);
        }

        /// <summary>Raised when a prefab is made, after its references are filled: the start adds what the prefab holds
        /// besides them (children no field names).</summary>
        public static event Action<string, GameObject> PrefabBuilding;

        internal static void BuildingPrefab(string path, GameObject prefab)
        {
            if (PrefabBuilding != null) PrefabBuilding(path, prefab);
        }

        /// <summary>A child the scene or prefab holds: made as the loader makes one, carrying the given components.</summary>
        public static GameObject AddChild(GameObject parent, string name, params Type[] components)
        {
            return BlankChild(parent, name, false, 0, components);
        }

        internal static IEnumerable<Type> PrefabParts(string path)
        {
            foreach (var entry in prefabTable)
            {
                if (entry.Key == path || (entry.Key.EndsWith("/") && path.StartsWith(entry.Key))) foreach (Type t in entry.Value) yield return t;
            }
        }

        /// <summary>Destroys every object and starts time again, as a new run of the player would.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Bodies.Clear();
            Colliders.Clear();
            pendingDestroys.Clear();
            animationEvents.Clear();
            pendingScene = null;
            pendingOperation = null;
            ActiveSceneName = "";
            QuitRequested = false;
            quitPending = false;
            Time.Restart();
            Random.Restart();
            Resources.ClearCache();
            PlayerPrefs.Reload();
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = name;
            LoadPendingScene();
        }

        internal static AsyncOperation RequestScene(string name)
        {
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames(Mathf.CeilToInt(seconds / FrameStep));
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.Advance(FrameStep);
            if (pendingScene != null) LoadPendingScene();
            Physics2D.Simulate(FrameStep * Time.timeScale);

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && IsRunning(mb))
                {
                    mb.started = true;
                    Invoke(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Has(mb, "Update") && IsRunning(mb)) Invoke(mb, "Update");
            foreach (Coroutine co in coroutines.ToArray()) if (co.Ready && co.owner.gameObject.activeInHierarchy) co.Step();
            RunInvokes();
            RunAnimationEvents();
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Has(mb, "LateUpdate") && IsRunning(mb)) Invoke(mb, "LateUpdate");
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Has(mb, "OnPostRender") && mb.awoken && IsRunning(mb) && mb.GetComponent<Camera>() != null) Invoke(mb, "OnPostRender");
            foreach (Coroutine co in coroutines.ToArray()) if (co.atEndOfFrame && !co.done) co.Step();
            coroutines.RemoveAll(c => c.done);
            RunDestroys();
            if (quitPending) ApplicationQuit();
        }

        /// <summary>OnApplicationPause on every running script, as when the app goes to the background and back.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (IsRunning(mb)) Invoke(mb, "OnApplicationPause", paused);
        }

        /// <summary>Application.Quit: the player quits at the end of the frame.</summary>
        internal static void RequestQuit() { quitPending = true; }

        static void ApplicationQuit()
        {
            quitPending = false;
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (IsRunning(mb)) Invoke(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        /// <summary>Whether the script's class has that message (a cached lookup): the frame's loops ask it first.</summary>
        static bool Has(MonoBehaviour mb, string message) { return FindMethod(mb.GetType(), message, 0) != null; }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(o => !o.destroyed).ToArray();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> Colliders = new List<Collider2D>();

        internal static void Track(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is Rigidbody2D body) Bodies.Add(body);
            else if (c is Collider2D collider) Colliders.Add(collider);
        }

        internal static void AddCoroutine(Coroutine co) { coroutines.Add(co); }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            pendingOperation = null;
            Type[][] scripts;
            if (!sceneTable.TryGetValue(name, out scripts))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToList())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            }
            CurrentSceneId++;
            ActiveSceneName = name;
            Time.SceneLoaded();

            Building = true;
            var roots = new List<GameObject>();
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            roots.Add(camera);
            foreach (Type[] parts in scripts) roots.Add(MakeObject(parts[0].Name, parts, false, null));
            if (SceneBuilding != null) SceneBuilding(name);
            roots.AddRange(objects.Where(o => o.sceneId == CurrentSceneId && o.transform.parent == null && !roots.Contains(o)));
            // Every object the scene holds, children placed under others too, is filled as the loader reads it.
            foreach (GameObject go in roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).ToList()) FillReferences(go, 0);
            Building = false;
            foreach (GameObject go in roots) if (!go.destroyed && go.activeInHierarchy) Activate(go);
            if (operation != null) operation.isDone = true;
        }

        // ---- life cycle ----

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) EnableBehaviour(mb);
        }

        internal static void Activate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed || !go.activeInHierarchy) return;
                EnableBehaviour(mb);
            }
            foreach (Animator animator in go.components.OfType<Animator>().ToArray()) if (animator.enabled && go.activeInHierarchy) animator.PlayDefault();
            foreach (Transform child in go.transform.Children())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.awoken && mb.enabled) Invoke(mb, "OnDisable");
                mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.Children()) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        /// <summary>Awake the first time, then OnEnable if the script is still enabled and active.</summary>
        internal static void EnableBehaviour(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable");
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.Value <= Time.time + 1e-4f).ToList();
            pendingDestroys.RemoveAll(p => p.Value <= Time.time + 1e-4f);
            foreach (var p in due) if (p.Key) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb) EndBehaviour(mb, wasActive);
                    c.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.SetParent(null, false);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                if (c is MonoBehaviour mb) EndBehaviour(mb, mb.gameObject.activeInHierarchy);
                c.gameObject.RemoveComponent(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>A destroyed script: OnDisable if it was running, OnDestroy if it had awoken; its coroutines stop and frames
        /// leave it. Once only: a child destroyed with its parent is a root when Reset comes to it.</summary>
        static void EndBehaviour(MonoBehaviour mb, bool wasActive)
        {
            if (mb.destroyed) return;
            if (wasActive && mb.awoken && mb.enabled) Invoke(mb, "OnDisable");
            if (mb.awoken) Invoke(mb, "OnDestroy");
            mb.StopAllCoroutines();
            behaviours.Remove(mb);
        }

        // ---- Invoke ----

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.invokes.Count == 0 || mb.destroyed) continue;
                foreach (var pending in mb.invokes.ToArray())
                {
                    if (pending.Value > Time.time + 1e-4f) continue;
                    mb.invokes.Remove(pending);
                    if (mb.gameObject.activeInHierarchy) Invoke(mb, pending.Key);
                }
            }
        }

        // ---- reflection ----

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a script's message method by name, as the engine does (a returned IEnumerator runs as a coroutine).</summary>
        internal static object Invoke(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), name, args.Length);
            object result = method == null ? null : Call(mb, method, args);
            if (result is IEnumerator routine && !mb.destroyed) mb.StartCoroutine(routine);
            return result;
        }

        /// <summary>SendMessage and StartCoroutine(string): the method by name, with or without its one argument.</summary>
        internal static object CallByName(MonoBehaviour mb, string name, object value)
        {
            MethodInfo method = FindMethod(mb.GetType(), name, 1);
            if (method != null) return Call(mb, method, new[] { value });
            method = FindMethod(mb.GetType(), name, 0);
            return method == null ? null : Call(mb, method, new object[0]);
        }

        /// <summary>Runs a script's method; an exception it throws is logged and the caller goes on, as in the engine.</summary>
        static object Call(MonoBehaviour mb, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---- the loader: serialized references of scene objects and prefabs ----

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !IsSerializableType(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>The types the engine's serializer keeps: primitives, strings, enums, engine objects and structs,
        /// [Serializable] classes and structs of the game, and arrays and lists of these.</summary>
        static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsGenericType) return false;
            if (type.Assembly == typeof(object).Assembly) return false;
            return type.IsSerializable || (type.Assembly == typeof(Engine).Assembly && type.IsValueType);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Engine).Assembly) yield break;
                foreach (FieldInfo f in t.GetFields(flags)) if (IsSerialized(f)) yield return f;
            }
        }

        static bool IsPrefabField(FieldInfo f)
        {
            if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) return true;
            for (Type t = f.FieldType; t != null; t = t.BaseType) if (t.Name == "TableViewCell") return true;
            return false;
        }

        /// <summary>
        /// As the engine's loader fills a scene object's or prefab's references: every serialized field of an
        /// engine object type that is still null gets a blank object of that type, strings, arrays and lists
        /// come back empty, serializable classes new.
        /// </summary>
        internal static void FillReferences(GameObject go, int depth)
        {
            bool wasBuilding = Building;
            Building = true;
            try
            {
                foreach (Component c in go.components.ToArray()) FillObject(c, go, depth);
            }
            finally
            {
                Building = wasBuilding;
            }
        }

        static void FillObject(object target, GameObject go, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                string given;
                if (TryGetEntry(valueTable, target, f, out given))
                {
                    f.SetValue(target, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, given)
                        : Convert.ChangeType(given, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                }
                object value = f.GetValue(target);
                Type[] parts;
                Type type = TryGetEntry(referenceTable, target, f, out parts) ? parts[0] : f.FieldType;
                int count;
                if (TryGetEntry(arrayTable, target, f, out count) && (value == null || ((ICollection)value).Count == 0))
                {
                    f.SetValue(target, BlankCollection(f, count, go, depth, parts));
                    continue;
                }
                if (value != null && !(value is Object o && !o)) continue;
                object filled;
                if (type.IsArray) filled = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) filled = Activator.CreateInstance(type);
                else filled = Blank(type, f.Name, f, go, depth, parts);
                if (filled is Component c && f.FieldType == typeof(GameObject)) filled = c.gameObject;
                if (filled != null) f.SetValue(target, filled);
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                KeyValuePair<Type, string> call;
                if (!(f.GetValue(target) is Events.UnityEventBase e) || !TryGetEntry(listenerTable, target, f, out call)) continue;
                for (Transform t = go.transform; t != null && !e.HasPersistentCall; t = t.parent)
                {
                    if (t.gameObject.GetComponent(call.Key) is MonoBehaviour mb) e.SetPersistentCall(mb, call.Value);
                }
                // Else a scene object of the scene's own that has it.
                if (!e.HasPersistentCall && !go.isAsset && SceneComponent(call.Key) is MonoBehaviour other) e.SetPersistentCall(other, call.Value);
            }
        }

        /// <summary>A field's entry in one of the start's tables: "Class.field" by the object's class, then by the class that
        /// declares the field; for each, one for the active scene ("Scene:Class.field") first.</summary>
        static bool TryGetEntry<T>(Dictionary<string, T> table, object target, FieldInfo f, out T entry)
        {
            foreach (Type t in new[] { target.GetType(), f.DeclaringType })
            {
                string key = t.Name + "." + f.Name;
                if (table.TryGetValue(ActiveSceneName + ":" + key, out entry) || table.TryGetValue(key, out entry)) return true;
            }
            entry = default(T);
            return false;
        }

        /// <summary>The array or list a scene gives a field: count blank elements, of the element type or the one the reference table names.</summary>
        static object BlankCollection(FieldInfo f, int count, GameObject go, int depth, Type[] parts)
        {
            Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
            Type made = parts != null ? parts[0] : element;
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            for (int i = 0; i < count; i++)
            {
                object blank = Blank(made, f.Name + " (" + i + ")", f, go, depth, parts);
                list.Add(blank is Component c && element == typeof(GameObject) ? c.gameObject : blank);
            }
            if (!f.FieldType.IsArray) return list;
            Array array = Array.CreateInstance(element, count);
            list.CopyTo(array, 0);
            return array;
        }

        static object Blank(Type type, string name, FieldInfo f, GameObject go, int depth, Type[] parts = null)
        {
            if (type == typeof(string)) return "";
            if (type == typeof(GameObject)) return BlankChild(go, name, IsPrefabField(f), depth);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                bool prefab = IsPrefabField(f);
                // A single reference that the reference table doesn't describe: a component the object itself carries is
                // that component; else a game class the scene already holds is that object.
                if (!prefab && parts == null && !typeof(IList).IsAssignableFrom(f.FieldType))
                {
                    Component found = typeof(Transform).IsAssignableFrom(type) ? null : go.GetComponent(type);
                    if (found == null && type.Assembly != typeof(Engine).Assembly && !go.isAsset) found = SceneComponent(type);
                    if (found != null) return found;
                }
                GameObject child = BlankChild(go, name, prefab, depth, parts ?? new[] { type });
                return typeof(Transform).IsAssignableFrom(type) ? (object)child.transform : child.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            if (type.IsClass && IsSerializableType(type) && depth < FillDepth && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object filled = Activator.CreateInstance(type);
                FillObject(filled, go, depth + 1);
                return filled;
            }
            return null;
        }

        /// <summary>The first object of the scene being built that carries that component.</summary>
        static Component SceneComponent(Type type)
        {
            return objects.Where(x => x.sceneId == CurrentSceneId && !x.destroyed).Select(x => x.GetComponent(type)).FirstOrDefault(x => x != null);
        }

        static GameObject BlankChild(GameObject parent, string name, bool prefab, int depth, params Type[] parts)
        {
            GameObject child = MakeObject(name, parts, prefab || parent.isAsset, prefab ? null : parent.transform);
            if (depth < FillDepth) FillReferences(child, depth + 1);
            return child;
        }

        /// <summary>An object as the loader makes it: under its parent, carrying each of the parts it lacks, in their order
        /// (the order Awake and OnEnable run); a RectTransform among them (a UI object) makes its transform one.</summary>
        internal static GameObject MakeObject(string name, IList<Type> parts, bool asset, Transform parent)
        {
            var go = new GameObject(name, parts.Any(t => typeof(RectTransform).IsAssignableFrom(t)) ? typeof(RectTransform) : null, asset);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Type part in parts) if (go.GetComponent(part) == null) go.AddComponent(part);
            return go;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = Building;
            Building = true;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, from.GetType().Assembly == typeof(Engine).Assembly);
                }
            }
            finally
            {
                Building = wasBuilding;
            }
            clone.name = source.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays && position == null);
            if (position != null) clone.transform.position = position.Value;
            if (rotation != null) clone.transform.rotation = rotation.Value;
            if (clone.activeInHierarchy) Activate(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType(), false);
            go.active = source.active;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyFrom(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                Track(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in source.transform.Children())
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool allFields)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) break;
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    if (!(allFields || engineType) && !IsSerialized(f)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineType), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, engineType));
                return copy;
            }
            if (type.GetConstructor(Type.EmptyTypes) == null) return value;
            object fresh = Activator.CreateInstance(type);
            // An engine part's own state (listeners, animation state) starts anew; a serializable class of the game is copied.
            if (!engineType) CopyFields(value, fresh, map, false);
            return fresh;
        }
    }
}
