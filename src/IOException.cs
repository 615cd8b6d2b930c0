/*
 * Exception type with only a parameterless constructor; Dispose(true) calls an empty finalize, and
 * Dispose() suppresses finalization. HttpConnection throws it when its setup fails.
 */
using System;
using System.Runtime.InteropServices;

internal class IOException : System.Exception, IDisposable
  {

    #region Constructors
    public IOException()
      {
      }
    #endregion

    private void finalize()
      {
      } /* finalize() */

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
      if (disposing)
        finalize();
      }

    public void Dispose()
      {
      Dispose(true);
      GC.SuppressFinalize(this);
      }
  }
