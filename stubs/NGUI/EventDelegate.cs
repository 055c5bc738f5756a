// Stand-in for NGUI's EventDelegate: a call to a method on a target MonoBehaviour, named by
// methodName and called by reflection with its parameters, or a plain C# callback. The static
// functions run, add and set delegates in the lists that buttons, toggles, inputs and tweens
// hold.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of the call: a fixed value, an object, or a field/property of an object.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		object mValue;

		public Parameter() { }
		public Parameter(object val)
		{
			// An engine object is kept in obj, which survives Instantiate; other values are not copied.
			if (val is UnityEngine.Object) obj = (UnityEngine.Object)val;
			else mValue = val;
		}

		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj != null && !string.IsNullOrEmpty(this.field))
				{
					Type t = obj.GetType();
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
					FieldInfo fi = t.GetField(this.field, flags);
					if (fi != null) return fi.GetValue(obj);
					PropertyInfo pi = t.GetProperty(this.field, flags);
					if (pi != null) return pi.GetValue(obj, null);
				}
				return obj;
			}
			set { mValue = value; }
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;
	MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCallback = null; mMethod = null; mParameters = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mCallback = null; mMethod = null; mParameters = null; }
	}

	/// <summary>One slot per parameter of the target method, made when first asked for.</summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo m = FindMethod(-1);
				ParameterInfo[] infos = m != null ? m.GetParameters() : new ParameterInfo[0];
				mParameters = new Parameter[infos.Length];
				for (int i = 0; i < infos.Length; i++)
				{
					mParameters[i] = new Parameter();
				}
			}
			return mParameters;
		}
	}

	public bool isValid
	{
		get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCallback = null;
		mMethod = null;
		mParameters = null;
	}

	void Set(Callback call)
	{
		mCallback = call;
		mMethod = null;
		mParameters = null;
		if (call != null)
		{
			mTarget = call.Target as MonoBehaviour;
			mMethodName = call.Method.Name;
		}
	}

	MethodInfo FindMethod(int argCount)
	{
		if (mMethod != null) return mMethod;
		if (mCallback != null) return mCallback.Method;
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo first = null;
			foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
			{
				if (m.Name != mMethodName) continue;
				if (argCount < 0 || m.GetParameters().Length == argCount) { mMethod = m; return m; }
				if (first == null) first = m;
			}
			if (first != null) { mMethod = first; return first; }
		}
		return null;
	}

	/// <summary>Calls the callback, or the target's method with the parameters' values.</summary>
	public bool Execute()
	{
		if (mCallback != null && (mParameters == null || mParameters.Length == 0))
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;

		MethodInfo m = FindMethod(mParameters != null ? mParameters.Length : -1);
		if (m == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return false;
		}
		ParameterInfo[] infos = m.GetParameters();
		object[] args = new object[infos.Length];
		for (int i = 0; i < infos.Length; i++)
		{
			Parameter p = (mParameters != null && i < mParameters.Length) ? mParameters[i] : null;
			object v = p != null ? p.value : null;
			if (v == null && infos[i].HasDefaultValue) v = infos[i].DefaultValue;
			args[i] = Convert(v, infos[i].ParameterType);
		}
		m.Invoke(m.IsStatic ? null : mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	static object Convert(object v, Type type)
	{
		if (v == null)
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		if (type.IsInstanceOfType(v)) return v;
		if (type == typeof(GameObject) && v is Component) return ((Component)v).gameObject;
		if (typeof(Component).IsAssignableFrom(type) && v is GameObject) return ((GameObject)v).GetComponent(type);
		if (type == typeof(string)) return v.ToString();
		if (type.IsEnum) return Enum.ToObject(type, v);
		if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
			return System.Convert.ChangeType(v, type, System.Globalization.CultureInfo.InvariantCulture);
		return v;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback)
		{
			Callback cb = (Callback)obj;
			if (mCallback != null && mCallback.Equals(cb)) return true;
			return cb.Target as MonoBehaviour == mTarget && cb.Target != null && cb.Method.Name == mMethodName;
		}
		if (obj is EventDelegate)
		{
			EventDelegate d = (EventDelegate)obj;
			if (ReferenceEquals(d, this)) return true;
			if (mCallback != null && d.mCallback != null) return mCallback.Equals(d.mCallback);
			return ReferenceEquals(d.mTarget, mTarget) && d.mMethodName == mMethodName && mTarget != null;
		}
		return false;
	}

	/// <summary>
	/// Hashes the method name, so delegates with the same method name share a hash; NGUI's
	/// EventDelegate gives every instance one fixed hash.
	/// </summary>
	public override int GetHashCode()
	{
		return (mMethodName ?? string.Empty).GetHashCode();
	}

	public override string ToString()
	{
		if (mTarget != null) return mTarget.GetType().Name + "/" + mMethodName;
		return mCallback != null ? mCallback.Method.Name : null;
	}

	/// <summary>
	/// Runs every delegate in the list. An exception from one delegate is logged as an error and
	/// the rest still run.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; i++)
		{
			EventDelegate del = copy[i];
			if (del == null) continue;
			try { del.Execute(); }
			catch (Exception ex) { Debug.LogError(ex.ToString()); }
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	/// <summary>
	/// Adds ev itself. NGUI adds a new EventDelegate built from ev's target, method name and
	/// parameter values, or from its callback, and returns it. Here a later change to ev therefore
	/// also changes the entry in the list, and nothing is returned.
	/// </summary>
	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ev)) return;
		list.Add(ev);
	}
}
