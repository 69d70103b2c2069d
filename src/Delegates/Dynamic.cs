/*
 * Callback signature that accepts any object and returns nothing.
 */
namespace ElnoBex.Delegates
{
    public delegate void DynamicDelegate(object data);
}
