namespace System.ComponentModel
{
  /// <summary>
  /// Property change announced before it happens: carries the new value, and a receiver may set
  /// Cancel to refuse the change.
  /// </summary>
  internal class PropertyChangingCancelEventArgs : PropertyChangingEventArgs
  {
    public PropertyChangingCancelEventArgs(string propertyName, object newValue)
      : base(propertyName)
    {
      NewValue = newValue;
    }

    public object NewValue { get; private set; }

    public bool Cancel { get; set; }
  }
}
