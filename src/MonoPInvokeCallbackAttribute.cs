/*
 * Attribute that tags a static method, with its delegate type, as a native callback.
 */
using System;

namespace AOT;

/// <summary>
/// ネイティブから呼び出されるコールバックを示す属性
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
