/*
 * General void callback signatures for common argument shapes.
 */
using System;
using System.Collections.Generic;

namespace ElnoBex.Delegates
{
    /// <summary>
    /// The parameter is named error, but any string can be passed.
    /// </summary>
    public delegate void StringDelegate(string error);
    public delegate void IntegerDelegate(int integer);
    public delegate void IntegerListDelegate(List<int> integer);
    public delegate void IntegerIntegerDelegate(int integer1, int integer2);
    public delegate void BoolDelegate(bool b);
    public delegate void ObjectDelegate(Object obj);
    public delegate void ObjectStringDelegate(Object obj, String s);
    public delegate void StringStringDelegate(string one, string two);
    public delegate void EmptyDelegate();
    /// <summary>
    /// Carries raw bytes as a single array.
    /// </summary>
    public delegate void RawDataDelegate(byte[] data);
}
