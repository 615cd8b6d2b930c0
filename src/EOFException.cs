/// <summary>
/// Empty type with only a parameterless constructor; it does not derive from System.Exception.
/// </summary>
internal class EOFException
  {

    #region Constructors
    public EOFException()
      {
      }
    #endregion
  }
