/*
 * A marker attribute that takes a type; its constructor stores nothing.
 */
using System;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type)
    {
    }
}
