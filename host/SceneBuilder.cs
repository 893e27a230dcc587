using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>Builds scene objects from table lines and fills the inspector fields a scene leaves empty.</summary>
public class SceneBuilder
{
	public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
	public MonoBehaviour target;

	public GameObject this[string name] { get { return objects[name]; } }
	public T Get<T>(string name) where T : Component { return objects[name].GetComponent<T>(); }

	public GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		objects[name] = g;
		return g;
	}

	/// <summary>Each line: "Object Parent x y Item...", parent "-" for a root. An item is a component type,
	/// "Type=field" (the component goes into the target's field), "=field" (the object itself), and a trailing
	/// ">Handler" wires the component's onClick/onChange to the target's method.</summary>
	public void Build(params string[] lines)
	{
		foreach (string line in lines)
		{
			string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			GameObject parent = p[1] == "-" ? null : objects[p[1]];
			GameObject g = objects.TryGetValue(p[0], out GameObject old) && old.transform.parent == (parent == null ? null : parent.transform)
				? old : Obj(p[0], parent, F(p[2]), F(p[3]));
			for (int i = 4; i < p.Length; i++) AddItem(g, p[i]);
		}
	}

	void AddItem(GameObject g, string item)
	{
		string handler = null, field = null, type = item;
		int h = type.IndexOf('>');
		if (h >= 0) { handler = type.Substring(h + 1); type = type.Substring(0, h); }
		int e = type.IndexOf('=');
		if (e >= 0) { field = type.Substring(e + 1); type = type.Substring(0, e); }
		object value = g;
		if (type != "")
		{
			Type t = FindType(type);
			value = g.GetComponent(t) ?? g.AddComponent(t);
		}
		if (field != null) SetField(target, field, value);
		if (handler == null) return;
		if (value is UIButton || value is UIButtons)
		{
			// a button clicks audibly first, as the scenes' buttons do
			PlaySound click = g.GetComponent<PlaySound>() ?? g.AddComponent<PlaySound>();
			click.audioClip = Prefabs.Clip("buttonClick");
			Wire((Component)value, click, "PlayTheSound");
		}
		Wire((Component)value, target, handler);
	}

	public static Type FindType(string name)
	{
		Assembly a = typeof(UILabel).Assembly;
		return a.GetType(name) ?? a.GetType("UnityEngine." + name) ?? throw new ArgumentException("no type " + name);
	}

	public static void SetField(object o, string field, object value)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(o, value); return; }
		}
		throw new ArgumentException("no field " + o.GetType().Name + "." + field);
	}

	/// <summary>Adds target.handler to the control's onClick (buttons) or onChange (toggles, sliders, popups).</summary>
	public static void Wire(Component control, object target, string handler)
	{
		FieldInfo list = control.GetType().GetField("onClick") ?? control.GetType().GetField("onChange") ?? control.GetType().GetField("onFinished");
		var cb = (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), target, handler);
		EventDelegate.Add((List<EventDelegate>)list.GetValue(control), cb);
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// ---- blanks: every engine or UI field a scene left empty gets a placeholder of its type

	static readonly Type[] UiTypes = { typeof(UIRect), typeof(UIButton), typeof(UIToggle), typeof(UISlider), typeof(UIPopupList),
		typeof(UITable), typeof(UITweener), typeof(TypewriterEffect), typeof(UICamera) };

	static readonly HashSet<Type> Ngui = new HashSet<Type> { typeof(UIWidget), typeof(UILabel), typeof(UISprite), typeof(UITexture),
		typeof(UIPanel), typeof(UIButton), typeof(UIToggle), typeof(UISlider), typeof(UIPopupList), typeof(UITable), typeof(UICamera),
		typeof(TweenPosition), typeof(TweenScale), typeof(TweenAlpha), typeof(TypewriterEffect) };

	static bool IsEngineOrUi(Type t)
	{
		if (t.Namespace == "UnityEngine") return true;
		foreach (Type u in UiTypes) if (u.IsAssignableFrom(t)) return true;
		return false;
	}

	/// <summary>Fills the game components under root (inactive ones too), except the fields named in skip (left empty on purpose).</summary>
	public static void FillBlanks(GameObject root, params string[] skip)
	{
		foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
			if (mb.GetType().Namespace != "UnityEngine" && !Ngui.Contains(mb.GetType())) Fill(mb, skip);
	}

	public static void Fill(MonoBehaviour mb, params string[] skip)
	{
		for (Type t = mb.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || Array.IndexOf(skip, f.Name) >= 0) continue;
				Type ft = f.FieldType;
				if (ft.IsArray && ft.GetElementType() != null && IsEngineOrUi(ft.GetElementType()))
				{
					if (f.GetValue(mb) == null) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
					continue;
				}
				if (!typeof(Object).IsAssignableFrom(ft) || !IsEngineOrUi(ft) || ft.IsAbstract) continue;
				if ((Object)f.GetValue(mb) == null) f.SetValue(mb, Blank(ft, f.Name, mb.gameObject));
			}
	}

	/// <summary>A blank object of type t; a GameObject or component lives on a child of owner (a widget far off screen).</summary>
	public static Object Blank(Type t, string name, GameObject owner)
	{
		if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
		{
			ConstructorInfo k = t.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)[0];
			foreach (ConstructorInfo c2 in t.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				if (c2.GetParameters().Length < k.GetParameters().Length) k = c2;
			var args = Array.ConvertAll(k.GetParameters(), a => a.ParameterType.IsValueType ? Activator.CreateInstance(a.ParameterType) : null);
			var o = (Object)k.Invoke(args);
			o.name = name;
			return o;
		}
		var g = new GameObject(name);
		g.transform.parent = owner.transform;
		g.transform.localPosition = typeof(UIWidget).IsAssignableFrom(t) ? new Vector3(10000, 10000, 0) : Vector3.zero;
		if (t == typeof(GameObject)) return g;
		if (t == typeof(Transform)) return g.transform;
		Component c = g.AddComponent(t);
		if (c is UITweener tw) tw.enabled = false;
		return c;
	}
}
