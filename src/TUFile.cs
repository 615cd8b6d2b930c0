using System;

/// <summary>
/// The header of a request to the game server.
/// </summary>
internal static class TUFile
  {
    /// <summary>
    /// a = "id=…&amp;pass=…&amp;apl=…&amp;cmd=…", then "&amp;" and prm when prm is not empty.
    /// </summary>
    public static void getPostHed(ref J_String a, J_String id, J_String pass, J_String apl, J_String cmd, J_String prm)
      {
      a = new J_String("id=");
      a.op_AdditionAssignment(id);
      a.op_AdditionAssignment("&pass=");
      a.op_AdditionAssignment(pass);
      a.op_AdditionAssignment("&apl=");
      a.op_AdditionAssignment(apl);
      a.op_AdditionAssignment("&cmd=");
      a.op_AdditionAssignment(cmd);
      if (prm != null && prm.length() != 0)
        {
        a.op_AdditionAssignment("&");
        a.op_AdditionAssignment(prm);
        }
      }
  }
