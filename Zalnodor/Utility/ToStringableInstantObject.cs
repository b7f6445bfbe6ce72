using System;
using System.Reflection;

namespace Zalnodor.Utility
{
	/// <summary>
	/// 値を保持し、ToString() を派生クラスの静的メソッド ToStringDelegateBody(T) で文字列化するオブジェクト
	/// </summary>
	/// <typeparam name="T">保持する値の型（配列型なら引数を要素として持つ）</typeparam>
	public class ToStringableInstantObject<T>
	{
		private T _object;

		protected ToStringableInstantObject(params object[] values)
		{
			if (typeof(T).IsArray)
			{
				Array array = Array.CreateInstance(typeof(T).GetElementType(), values.Length);
				Array.Copy(values, array, values.Length);
				_object = (T)(object)array;
			}
			else
			{
				_object = (T)values[0];
			}
		}

		public T Object
		{
			get { return _object; }
		}

		protected static string ToStringDelegateBody(T o)
		{
			return (o == null) ? string.Empty : o.ToString();
		}

		/// <summary>
		/// 実行時の型から順に ToStringDelegateBody を探して呼ぶ（派生クラスの private static new も対象）
		/// </summary>
		public override string ToString()
		{
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod("ToStringDelegateBody", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new Type[] { typeof(T) }, null);
				if (method != null)
				{
					return (string)method.Invoke(null, new object[] { _object });
				}
			}
			return base.ToString();
		}
	}
}
