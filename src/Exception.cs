/*
 * Exception type deriving from System.Exception that only its own code can construct.
 * Dispose(true) calls an empty finalize, and Dispose() then suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

internal class Exception : System.Exception, IDisposable
  {
    #region Constructors
    private Exception()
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
