// Stand-in for the Unity engine: the player loop. One call to Frame is one frame: new scripts
// start, fixed steps move the bodies and report trigger overlaps, then Update, coroutines,
// visibility, end of frame and destruction. Time is virtual: a frame is 1/60 s of real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]

namespace UnityEngine
{
    /// <summary>
    /// Runs each frame over shared static lists of objects, components and coroutines, and objects
    /// queued by Destroy stay usable until the frame ends. Physics moves bodies and reports only
    /// trigger entries, and visibility reports only objects leaving the main camera, so several
    /// messages Unity sends never arrive here.
    /// </summary>
    internal static class Engine
    {
        internal const float frameSeconds = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        static bool inEndOfFrame;

        internal static int frameCount;
        internal static bool quitRequested;

        internal static void Frame()
        {
            frameCount++;
            Time.deltaTime = frameSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += frameSeconds;

            foreach (var b in Live<MonoBehaviour>())
            {
                if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy && !b.isDestroyed)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, null);
                }
            }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                StepPhysics();
                Time.deltaTime = frameDelta;
            }

            Broadcast("Update");
            RunCoroutines();
            CheckVisibility();
            inEndOfFrame = true;
            RunCoroutines();
            inEndOfFrame = false;

            while (toDestroy.Count > 0)
            {
                var go = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(go);
            }
            Input.EndFrame();
        }

        static T[] Live<T>() where T : Component => components.OfType<T>().ToArray();

        static void Broadcast(string message)
        {
            foreach (var b in Live<MonoBehaviour>())
            {
                if (b.started && b.enabled && !b.isDestroyed && b.gameObject.activeInHierarchy) Send(b, message);
            }
        }

        /// <summary>Calls a message on every active script, as Unity does for application events.</summary>
        internal static void SendToAll(string message, params object[] args)
        {
            foreach (var b in Live<MonoBehaviour>())
            {
                if (!b.isDestroyed && b.gameObject.activeInHierarchy) Send(b, message, args);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static object Send(MonoBehaviour b, string message, params object[] args)
        {
            var method = FindMethod(b.GetType(), message);
            if (method == null || method.GetParameters().Length != args.Length) return null;
            try
            {
                return method.Invoke(b, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // ---- objects

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (go.transform is RectTransform existing) return existing;
                var old = go.transform;
                var rt = new RectTransform
                {
                    m_GameObject = go,
                    m_Parent = old.m_Parent,
                    children = old.children,
                    localPosition = old.localPosition,
                    localScale = old.localScale,
                    localEulerAngles = old.localEulerAngles,
                };
                if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
                foreach (var child in rt.children) child.m_Parent = rt;
                go.components[0] = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            components.Add(c);
            if (c is Collider2D collider) collider.FitToSprite();
            if (go.activeInHierarchy) c.OnActivated();
            return c;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            bool before = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            HierarchyChanged(go, before);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (wasActive == now) return;
            if (now) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.isDestroyed) return;
            foreach (var c in go.components.ToArray()) c.OnActivated();
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf) Activate(child.gameObject);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) c.OnDeactivated();
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
            }
        }

        internal static Object FindObjectOfType(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.isDestroyed && c.gameObject.activeInHierarchy);
        }

        internal static void Destroy(Object obj)
        {
            // Only game objects are queued: destroying a component or any other object does
            // nothing here, unlike Unity, which removes the component at the end of the frame.
            if (obj is GameObject go && !go.isDestroyed && !toDestroy.Contains(go)) toDestroy.Add(go);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.isDestroyed) return;
            foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            if (go.activeInHierarchy) Deactivate(go);
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                if (b.awoken) Send(b, "OnDestroy");
            }
            foreach (var c in go.components)
            {
                c.isDestroyed = true;
                components.Remove(c);
            }
            go.transform.m_Parent?.children.Remove(go.transform);
            go.isDestroyed = true;
            objects.Remove(go);
        }

        /// <summary>
        /// Copies a hierarchy with the public fields of its components, as Unity serializes them;
        /// references into the copied hierarchy point to the copies.
        /// </summary>
        internal static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            clone.name = original.name + "(Clone)";
            clone.transform.localPosition = original.transform.position;
            clone.transform.localEulerAngles = original.transform.eulerAngles;
            if (clone.activeInHierarchy) Activate(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name) { m_ActiveSelf = original.m_ActiveSelf };
            map[original] = clone;
            foreach (var c in original.components)
            {
                Component copy;
                if (c is Transform)
                {
                    if (c is RectTransform) clone.components[0] = new RectTransform { m_GameObject = clone };
                    copy = clone.transform;
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.m_GameObject = clone;
                    clone.components.Add(copy);
                    components.Add(copy);
                }
                map[c] = copy;
            }
            foreach (var child in original.transform.children)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.m_Parent = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        /// <summary>
        /// Only public fields are copied, so a list or array ends up shared by the original and the
        /// clone; Unity also copies private fields marked SerializeField, skips ones marked
        /// NonSerialized and gives the clone its own copy of serialized arrays and lists.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (value is Object o && o != null && map.TryGetValue(o, out var mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.owner == owner && (methodName == null || co.methodName == methodName))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (!co.done && Ready(co)) Step(co);
            }
        }

        /// <summary>Every wait lasts at least until a later frame; end of frame waits resume in that phase only.</summary>
        static bool Ready(Coroutine co)
        {
            if (co.waitingOn is WaitForEndOfFrame) return inEndOfFrame && co.yieldFrame <= frameCount;
            if (inEndOfFrame || co.yieldFrame >= frameCount) return false;
            switch (co.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.resumeAt;
                case WaitUntil w: return w.predicate();
                case WaitWhile w: return !w.predicate();
                case Coroutine child: return child.done;
                default: return true;
            }
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    co.stack.Clear();
                }
                if (co.done) return;
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    coroutines.Remove(co);
                    return;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = current;
                co.yieldFrame = inEndOfFrame && current is WaitForEndOfFrame ? frameCount + 1 : frameCount;
                if (current is WaitForSeconds s) co.resumeAt = Time.time + s.seconds;
                if (current is WaitForSecondsRealtime r) co.resumeAt = Time.realtimeSinceStartup + r.seconds - 1e-6;
                return;
            }
        }

        // ---- physics and visibility

        static void StepPhysics()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var rb in Live<Rigidbody2D>())
            {
                if (rb.isDestroyed || !rb.gameObject.activeInHierarchy) continue;
                // Bodies only fall and drift: velocity is added straight to the transform, and
                // nothing stops a body at a solid collider, unlike Unity, where non-trigger
                // colliders block each other.
                if (!rb.isKinematic) rb.velocity += new Vector2(0f, Physics2D.gravityY * rb.gravityScale * dt);
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            var active = Live<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < active.Length; i++)
            {
                for (int j = i + 1; j < active.Length; j++)
                {
                    Collider2D a = active[i], b = active[j];
                    // Pairs of solid colliders are skipped, so OnCollisionEnter2D is never sent.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (overlaps.Contains((a, b))) continue;
                    // Only the first step of an overlap is reported; Unity also sends
                    // OnTriggerStay2D while the overlap lasts and OnTriggerExit2D when it ends,
                    // and neither is sent here.
                    foreach (var s in a.GetComponents<MonoBehaviour>()) Send(s, "OnTriggerEnter2D", b);
                    foreach (var s in b.GetComponents<MonoBehaviour>()) Send(s, "OnTriggerEnter2D", a);
                }
            }
            overlaps = now;
        }

        static void CheckVisibility()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            foreach (var r in Live<Renderer>())
            {
                if (r.isDestroyed || !r.gameObject.activeInHierarchy) continue;
                bool visible = r.enabled && cam.Sees(r.bounds);
                // OnBecameVisible is never sent, and only the main camera counts; Unity sends both
                // messages and counts every camera that renders the object.
                if (r.wasVisible && !visible)
                {
                    foreach (var s in r.GetComponents<MonoBehaviour>()) Send(s, "OnBecameInvisible");
                }
                r.wasVisible = visible;
            }
        }
    }
}
