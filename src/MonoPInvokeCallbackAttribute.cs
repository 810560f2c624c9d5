/*
 * Marker attribute taking a delegate type; its constructor ignores the argument and stores
 * nothing.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
