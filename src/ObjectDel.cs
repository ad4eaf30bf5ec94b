/// <summary>
/// Callback with one untyped argument.
/// </summary>
public delegate void ObjectDel(object param);
