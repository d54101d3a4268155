// Stand-in for the Unity engine's player loop (internal): the scene's objects, the life cycle and
// messages by reflection (any access level, inherited methods too), the frame loop with simulated
// time, Invoke timers, Destroy at the end of the frame, Instantiate (clone a hierarchy, copy
// serialized fields, remap references inside it) and scene loading from layouts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class EngineCore
	{
		internal const float FrameStep = 1f / 30f;
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static double s_time;
		internal static float s_deltaTime, s_timeScale = 1f;
		internal static int s_frameCount;
		internal static string s_scene;
		static bool s_inFrame, s_loading, s_quitSent;
		static string s_pendingScene;
		static readonly List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();
		static readonly List<string> s_sceneIndex = new List<string>();
		static readonly List<KeyValuePair<Object, double>> s_pendingDestroy = new List<KeyValuePair<Object, double>>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();

		class Invocation { public MonoBehaviour behaviour; public string name; public double time; public float rate; public bool dead; }

		internal static bool IsLive(GameObject go) { return !go.m_destroyed && !go.m_template && go.activeInHierarchy; }
		static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.m_enabled; }

		// ---- components and the life cycle

		internal static Component NewComponent(Type type, GameObject go)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type, bool lifecycle = true)
		{
			if(type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			AddRequired(go, type, lifecycle);
			Component c = NewComponent(type, go);
			if(lifecycle && IsLive(go)) Refresh(c);
			return c;
		}

		internal static void AddRequired(GameObject go, Type type, bool lifecycle)
		{
			foreach(RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if(r.m_Type0 != null && !r.m_Type0.IsAbstract && go.GetComponent(r.m_Type0) == null)
				{
					Component c = AddComponent(go, r.m_Type0, lifecycle);
					if(!lifecycle && c is MonoBehaviour) LayoutReader.FillDefaults(c, 0);
				}
		}

		// Brings one component's Awake/OnEnable/OnDisable up to date with its object and enabled state.
		internal static void Refresh(Component c)
		{
			if(c.m_destroyed || c.m_gameObject is null) return;
			bool live = IsLive(c.m_gameObject);
			if(live && !c.m_awoken)
			{
				c.m_awoken = true;
				Message(c, "Awake");
				if(c.m_destroyed || !IsLive(c.m_gameObject)) return;
			}
			bool on = live && c.m_awoken && IsEnabled(c);
			if(on && !c.m_onEnabled) { c.m_onEnabled = true; Message(c, "OnEnable"); }
			else if(!on && c.m_onEnabled) { c.m_onEnabled = false; Message(c, "OnDisable"); }
		}

		internal static void ActivationChanged(GameObject go)
		{
			if(go.m_template || go.m_destroyed) return;
			bool live = IsLive(go);
			foreach(Component c in go.m_components.ToArray())
			{
				Refresh(c);
				if(!live && c is MonoBehaviour mb) Coroutine.Stop(mb, null);
			}
			foreach(Transform t in go.m_transform.m_children.ToArray()) ActivationChanged(t.m_gameObject);
		}

		internal static void Attach(Transform t, Transform parent)
		{
			if(!(t.m_parent is null)) t.m_parent.m_children.Remove(t);
			t.m_parent = parent;
			if(!(parent is null)) parent.m_children.Add(t);
		}

		// Transform.parent: the world position, rotation and scale stay.
		internal static void SetParent(Transform t, Transform parent)
		{
			if(ReferenceEquals(t.m_parent, parent)) return;
			if(!(parent is null) && parent.IsChildOf(t)) { Debug.LogError("Can't parent '" + t.name + "' under its own child"); return; }
			Vector3 pos = t.position, scale = t.lossyScale;
			Quaternion rot = t.rotation;
			Attach(t, parent);
			t.position = pos;
			t.rotation = rot;
			if(!(parent is null))
			{
				Vector3 ps = parent.lossyScale;
				scale = new Vector3(ps.x == 0f ? 0f : scale.x / ps.x, ps.y == 0f ? 0f : scale.y / ps.y, ps.z == 0f ? 0f : scale.z / ps.z);
			}
			t.m_localScale = scale;
			ActivationChanged(t.m_gameObject);
		}

		// ---- messages by reflection

		sealed class Method { public MethodInfo info; public Type param; public int count; }
		static readonly Dictionary<(Type, string), Method[]> s_methods = new Dictionary<(Type, string), Method[]>();

		static Method[] Methods(Type type, string name)
		{
			Method[] found;
			if(s_methods.TryGetValue((type, name), out found)) return found;
			List<Method> list = new List<Method>();
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach(MethodInfo m in t.GetMethods(Any))
				{
					if(m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if(ps.Length <= 1) list.Add(new Method { info = m, count = ps.Length, param = ps.Length == 1 ? ps[0].ParameterType : null });
				}
			return s_methods[(type, name)] = list.ToArray();
		}

		static Method Pick(Method[] methods, object arg, bool hasArg)
		{
			if(hasArg)
				foreach(Method m in methods)
					if(m.count == 1 && (arg == null ? !m.param.IsValueType : m.param.IsInstanceOfType(arg))) return m;
			foreach(Method m in methods) if(m.count == 0) return m;
			return null;
		}

		internal static bool HasMethod(Type type, string name) { return Methods(type, name).Length > 0; }

		// Calls the method by name; an exception it throws is logged and the caller goes on.
		internal static object Call(Component c, string name, object arg, bool hasArg, out bool found)
		{
			Method m = Pick(Methods(c.GetType(), name), arg, hasArg);
			found = m != null;
			if(m == null) return null;
			try
			{
				return m.info.Invoke(c, m.count == 1 ? new[] { arg } : null);
			}
			catch(TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// A message: a method returning IEnumerator runs as a coroutine, as in Unity.
		internal static bool Message(Component c, string name, object arg = null, bool hasArg = false)
		{
			if(Methods(c.GetType(), name).Length == 0) return false;
			bool found;
			object r = Call(c, name, arg, hasArg, out found);
			if(r is IEnumerator e && c is MonoBehaviour mb) Coroutine.Start(mb, e, null);
			return found;
		}

		internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, int direction)
		{
			if(!IsLive(go)) return;
			List<GameObject> targets = new List<GameObject>();
			if(direction > 0) Subtree(go, targets);
			else for(Transform t = go.m_transform; !(t is null); t = direction < 0 ? t.m_parent : null) targets.Add(t.m_gameObject);
			bool found = false;
			foreach(GameObject g in targets)
			{
				if(!IsLive(g)) continue;
				foreach(Component c in g.m_components.ToArray())
					if(!c.m_destroyed && Message(c, name, arg, hasArg)) found = true;
			}
			if(!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach(Transform t in go.m_transform.m_children) Subtree(t.m_gameObject, into);
		}

		// Components of live objects that are enabled and (if started) have had Start.
		static List<Component> Active(string name, bool started)
		{
			List<Component> list = new List<Component>();
			foreach(GameObject go in s_objects.ToArray())
				if(IsLive(go))
					foreach(Component c in go.m_components)
						if(c.m_onEnabled && c.m_started == started && (name == null || HasMethod(c.GetType(), name))) list.Add(c);
			return list;
		}

		static void Broadcast(string name)
		{
			foreach(Component c in Active(name, true))
				if(c.m_onEnabled && !c.m_destroyed) Message(c, name);
		}

		internal static void SendToAll(string name, object arg, bool hasArg)
		{
			foreach(GameObject go in s_objects.ToArray())
				if(IsLive(go))
					foreach(Component c in go.m_components.ToArray())
						if(c.m_awoken && !c.m_destroyed) Message(c, name, arg, hasArg);
		}

		static void RunStarts()
		{
			foreach(Component c in Active(null, false))
				if(c.m_onEnabled && !c.m_started && !c.m_destroyed)
				{
					c.m_started = true;
					Message(c, "Start");
				}
		}

		// ---- the frame

		internal static void Frame()
		{
			s_inFrame = true;
			try
			{
				float dt = FrameStep * s_timeScale;
				s_deltaTime = dt;
				s_time += dt;
				Input.BeginFrame();
				RunStarts();
				// There is at most one FixedUpdate and physics step a frame, each using the
				// frame's scaled step; Unity runs as many fixed steps of fixedDeltaTime as the
				// elapsed time needs, which can be none or several in one frame.
				if(dt > 0f)
				{
					Broadcast("FixedUpdate");
					Hook(() => EngineHooks.FixedStep(dt));
					Coroutine.Process(Coroutine.FixedPhase);
				}
				Broadcast("Update");
				RunInvokes();
				Coroutine.Process(Coroutine.UpdatePhase);
				Hook(() => EngineHooks.Frame(dt));
				Broadcast("LateUpdate");
				// OnGUI is sent once a frame here; Unity calls it several times a frame, once for
				// each GUI event such as layout and repaint.
				Broadcast("OnGUI");
				ProcessDestroys();
				if(s_pendingScene != null)
				{
					string name = s_pendingScene;
					AsyncOperation[] ops = s_pendingOps.ToArray();
					s_pendingScene = null;
					s_pendingOps.Clear();
					LoadSceneNow(name);
					foreach(AsyncOperation op in ops) op.m_isDone = true;
				}
				if(Engine.QuitRequested && !s_quitSent)
				{
					s_quitSent = true;
					SendToAll("OnApplicationQuit", null, false);
				}
			}
			finally
			{
				s_frameCount++;
				s_inFrame = false;
			}
		}

		static void Hook(Action a)
		{
			try { a(); }
			catch(Exception e) { Debug.LogException(e); }
		}

		// ---- Invoke

		internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate)
		{
			s_invokes.Add(new Invocation { behaviour = b, name = name, time = s_time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour b, string name)
		{
			foreach(Invocation i in s_invokes) if(ReferenceEquals(i.behaviour, b) && (name == null || i.name == name)) i.dead = true;
		}

		static void RunInvokes()
		{
			foreach(Invocation i in s_invokes.Where(i => !i.dead && i.time <= s_time + 1e-5).OrderBy(i => i.time).ToList())
			{
				if(i.dead) continue;
				if(i.behaviour.m_destroyed) { i.dead = true; continue; }
				if(i.rate > 0f) i.time += i.rate;
				else i.dead = true;
				bool found;
				Call(i.behaviour, i.name, null, false, out found);
				if(!found) Debug.LogError("Trying to Invoke method: " + i.behaviour.GetType().Name + "." + i.name + " couldn't be called.");
			}
			s_invokes.RemoveAll(i => i.dead);
		}

		// ---- Destroy

		internal static void Destroy(Object obj, float t)
		{
			if(obj is null) return;
			if(obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead."); return; }
			GameObject go = obj as GameObject ?? (obj as Component)?.m_gameObject;
			if(!(go is null) && go.m_template) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			s_pendingDestroy.Add(new KeyValuePair<Object, double>(obj, s_time + t));
		}

		static void ProcessDestroys()
		{
			for(;;)
			{
				int i = s_pendingDestroy.FindIndex(p => p.Value <= s_time + 1e-5);
				if(i < 0) return;
				Object o = s_pendingDestroy[i].Key;
				s_pendingDestroy.RemoveAt(i);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if(o is null || o.m_destroyed || o.m_destroying) return;
			if(o is GameObject go) DestroyObject(go);
			else if(o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if(o is Component c)
			{
				c.m_destroying = true;
				if(c.m_onEnabled) { c.m_onEnabled = false; Message(c, "OnDisable"); }
				if(c.m_awoken) Message(c, "OnDestroy");
				c.m_gameObject.m_components.Remove(c);
				Kill(c);
			}
			else o.m_destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			Subtree(go, all);
			foreach(GameObject g in all) g.m_destroying = true;
			foreach(GameObject g in all)
				foreach(Component c in g.m_components.ToArray())
					if(c.m_onEnabled) { c.m_onEnabled = false; Message(c, "OnDisable"); }
			foreach(GameObject g in all)
				foreach(Component c in g.m_components.ToArray())
					if(c.m_awoken && !c.m_destroyed) Message(c, "OnDestroy");
			foreach(GameObject g in all)
			{
				foreach(Component c in g.m_components) Kill(c);
				g.m_destroyed = true;
				s_objects.Remove(g);
			}
			Attach(go.m_transform, null);
		}

		static void Kill(Component c)
		{
			c.m_destroyed = true;
			if(c is MonoBehaviour mb)
			{
				Coroutine.Stop(mb, null);
				CancelInvoke(mb, null);
			}
		}

		// ---- finding

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach(GameObject go in s_objects)
			{
				if(!IsLive(go)) continue;
				if(type.IsInstanceOfType(go)) found.Add(go);
				foreach(Component c in go.m_components) if(!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for(int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}

		internal static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach(GameObject go in s_objects)
			{
				if(!IsLive(go) || go.m_name != parts[parts.Length - 1]) continue;
				Transform t = go.m_transform;
				int i = parts.Length - 2;
				for(; i >= 0; i--)
				{
					t = t.m_parent;
					if(t is null || t.m_gameObject.m_name != parts[i]) break;
				}
				if(i < 0 && (!rooted || t.m_parent is null)) return go;
			}
			return null;
		}

		internal static Component[] Collect(GameObject go, Type type, bool children, bool includeInactive, bool selfOnly)
		{
			List<Component> found = new List<Component>();
			Collect(go, type, children, includeInactive || selfOnly, found);
			Array a = Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), found.Count);
			for(int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Component[])a;
		}

		static void Collect(GameObject go, Type type, bool children, bool includeInactive, List<Component> found)
		{
			if(!includeInactive && !go.activeInHierarchy) return;
			foreach(Component c in go.m_components) if(!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
			if(children) foreach(Transform t in go.m_transform.m_children) Collect(t.m_gameObject, type, true, includeInactive, found);
		}

		// ---- Instantiate

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if(original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
			if(src is null) return CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject dst = CloneHierarchy(src, false, map);
			dst.m_name = src.m_name + "(Clone)";
			dst.m_transform.m_localPosition = position ?? src.m_transform.position;
			dst.m_transform.m_localRotation = rotation ?? src.m_transform.rotation;
			ActivationChanged(dst);
			return map[original];
		}

		// Clones a hierarchy without running any message: objects, components, then their fields.
		internal static GameObject CloneHierarchy(GameObject src, bool template, Dictionary<Object, Object> map)
		{
			GameObject dst = CloneObject(src, null, template, map);
			foreach(KeyValuePair<Object, Object> p in map)
				if(p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
			return dst;
		}

		static GameObject CloneObject(GameObject s, Transform parent, bool template, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.m_name, template) { m_tag = s.m_tag, m_layer = s.m_layer, m_activeSelf = s.m_activeSelf };
			Transform t = g.m_transform;
			map[s] = g;
			map[s.m_transform] = t;
			t.m_localPosition = s.m_transform.m_localPosition;
			t.m_localRotation = s.m_transform.m_localRotation;
			t.m_localScale = s.m_transform.m_localScale;
			if(!(parent is null)) Attach(t, parent);
			foreach(Component c in s.m_components)
				if(!(c is Transform) && !c.m_destroyed) map[c] = NewComponent(c.GetType(), g);
			foreach(Transform child in s.m_transform.m_children) CloneObject(child.m_gameObject, t, template, map);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_copyFields = new Dictionary<Type, FieldInfo[]>();

		// MonoBehaviours: the fields Unity serializes; engine components: all their own fields.
		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			if(s is Behaviour sb) ((Behaviour)d).m_enabled = sb.m_enabled;
			bool mono = s is MonoBehaviour;
			Type type = s.GetType();
			FieldInfo[] fields;
			if(mono) fields = SerialFields(type);
			else if(!s_copyFields.TryGetValue(type, out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for(Type t = type; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach(FieldInfo f in t.GetFields(Any)) if(!f.IsStatic) list.Add(f);
				s_copyFields[type] = fields = list.ToArray();
			}
			Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach(FieldInfo f in fields)
				f.SetValue(d, mono ? CopySerial(f.GetValue(s), map, 0) : CopyDeep(f.GetValue(s), map, visited));
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);
		}

		internal static bool IsSerializable(Type t)
		{
			if(t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if(t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			// Any struct counts as serializable here; Unity serializes a custom struct only when
			// it is marked [Serializable].
			if(t.IsValueType) return true;
			if(t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static readonly Dictionary<Type, FieldInfo[]> s_serialFields = new Dictionary<Type, FieldInfo[]>();

		// The fields Unity serializes in a MonoBehaviour or a plain [Serializable] class.
		internal static FieldInfo[] SerialFields(Type type)
		{
			FieldInfo[] fields;
			if(s_serialFields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for(Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach(FieldInfo f in t.GetFields(Any)) if(IsSerialized(f)) list.Add(f);
			return s_serialFields[type] = list.ToArray();
		}

		static Object Remap(Object o, Dictionary<Object, Object> map)
		{
			Object r;
			return map.TryGetValue(o, out r) ? r : o;
		}

		static object CopySerial(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null custom-class field stays null in the copy; Unity's serializer has no null for
			// such classes and fills the field with a new default instance.
			if(v == null) return null;
			if(v is Object o) return Remap(o, map);
			Type t = v.GetType();
			if(v is string || t.IsValueType) return v;
			if(v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for(int i = 0; i < a.Length; i++) n.SetValue(CopySerial(a.GetValue(i), map, depth), i);
				return n;
			}
			if(v is IList list)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach(object item in list) n.Add(CopySerial(item, map, depth));
				return n;
			}
			if(depth > 7) return null;
			object copy = LayoutReader.New(t);
			foreach(FieldInfo f in SerialFields(t)) f.SetValue(copy, CopySerial(f.GetValue(v), map, depth + 1));
			return copy;
		}

		static object CopyDeep(object v, Dictionary<Object, Object> map, Dictionary<object, object> visited)
		{
			if(v == null) return null;
			if(v is Object o) return Remap(o, map);
			Type t = v.GetType();
			if(v is string || t.IsValueType || v is Delegate || v is MemberInfo) return v;
			object copy;
			if(visited.TryGetValue(v, out copy)) return copy;
			if(v is Array a && t.GetArrayRank() == 1)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				visited[v] = n;
				for(int i = 0; i < a.Length; i++) n.SetValue(CopyDeep(a.GetValue(i), map, visited), i);
				return n;
			}
			if(v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary n = (IDictionary)Activator.CreateInstance(t);
				visited[v] = n;
				foreach(DictionaryEntry e in d) n[CopyDeep(e.Key, map, visited)] = CopyDeep(e.Value, map, visited);
				return n;
			}
			copy = RuntimeHelpers.GetUninitializedObject(t);
			visited[v] = copy;
			for(Type b = t; b != null; b = b.BaseType)
				foreach(FieldInfo f in b.GetFields(Any)) if(!f.IsStatic) f.SetValue(copy, CopyDeep(f.GetValue(v), map, visited));
			return copy;
		}

		static Object CloneAsset(Object original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			map[original] = copy;
			Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			for(Type b = original.GetType(); b != null; b = b.BaseType)
				foreach(FieldInfo f in b.GetFields(Any)) if(!f.IsStatic) f.SetValue(copy, CopyDeep(f.GetValue(original), map, visited));
			copy.NewId();
			copy.m_name = original.m_name + "(Clone)";
			return copy;
		}

		// ---- scenes

		internal static AsyncOperation LoadLevel(string name)
		{
			AsyncOperation op = new AsyncOperation();
			if(s_inFrame || s_loading)
			{
				s_pendingScene = name;
				s_pendingOps.Add(op);
			}
			else
			{
				LoadSceneNow(name);
				op.m_isDone = true;
			}
			return op;
		}

		// Destroys what is not kept, builds and wakes the scene's layout; a LoadLevel meanwhile waits for the end of a frame.
		static void LoadSceneNow(string name)
		{
			s_loading = true;
			try
			{
				foreach(GameObject go in s_objects.ToArray())
					if(go.m_transform.m_parent is null && !go.m_keep) DestroyNow(go);
				s_pendingDestroy.RemoveAll(p => p.Key.m_destroyed);
				s_scene = name;
				if(!s_sceneIndex.Contains(name)) s_sceneIndex.Add(name);
				string file = Path.Combine(Engine.ProjectRoot, "Assets", "Scenes", name + ".layout");
				if(File.Exists(file))
					foreach(GameObject root in LayoutReader.Build(file, false)) ActivationChanged(root);
				else
					Debug.LogWarning("Scene '" + name + "' has no layout");
				// The level number sent is the scene's position in the order scene names were
				// first loaded here, not the build-settings index that Unity passes to
				// OnLevelWasLoaded.
				SendToAll("OnLevelWasLoaded", s_sceneIndex.IndexOf(name), true);
			}
			finally { s_loading = false; }
		}

		internal static void Reset()
		{
			// OnDestroy may make new objects (lazy singletons): those go too.
			for(int round = 0; round < 10 && s_objects.Count > 0; round++)
				foreach(GameObject go in s_objects.ToArray())
					if(go.m_transform.m_parent is null) DestroyNow(go);
			foreach(GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach(Component c in go.m_components) c.m_destroyed = true;
			}
			s_objects.Clear();
			s_pendingDestroy.Clear();
			s_invokes.Clear();
			Coroutine.Clear();
			LayoutReader.Clear();
			Input.Reset();
			PlayerPrefs.Forget();
			s_pendingScene = null;
			s_pendingOps.Clear();
			s_time = 0;
			s_deltaTime = 0f;
			s_timeScale = 1f;
			s_frameCount = 0;
			s_scene = null;
			s_quitSent = false;
			Engine.QuitRequested = false;
			EngineHooks.Reset();
		}
	}
}
