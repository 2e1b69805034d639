/*
 * The app's callback delegates.
 */
namespace PELVIREX
{
    /// <summary>
    /// Invoked with no arguments; used where only the event matters, such as the onClick and
    /// onClose callbacks of the dialogs.
    /// </summary>
    public delegate void VoidMethod();
    public delegate void BoolMethod(bool b);
    public delegate void ObjectMethod(object o);
    public delegate void StringMethod(string s);
    public delegate void IntMethod(int i);
    public delegate void FloatMethod(float f);
    /// <summary>
    /// Callers may pass arguments one by one or as one object[]; a bare null literal arrives as a
    /// null array rather than as a one-element array.
    /// </summary>
    public delegate void ParamsMethod(params object[] p);
    public delegate void ResponseMethod(string response);
}
