/// <summary>
/// One light's mode (AMBIENT 128 or DIRECTIONAL 129), intensity, colour and direction. setVector
/// copies the components into m_v instead of keeping the caller's vector, so later changes to that
/// vector do not affect the light.
/// </summary>
internal class Light
  {
    public static int AMBIENT  = 128;
    public static int DIRECTIONAL=129;
    public readonly Vector3D m_v = new Vector3D();
    public int m_iMode;
    public float m_fIntensity;
    public int m_iColor;

    public void op_Assign(Light obj)
      {
      }

    public void setColor(int rgb)
      {
      m_iColor = rgb;
      } /* setColor() */

    public void setIntensity(float intensity)
      {
      m_fIntensity = intensity;
      } /* setIntensity() */

    public void setMode(int mode)
      {
      m_iMode = mode;
      } /* setMode() */

    public void setVector(Vector3D v)
      {
      m_v.op_Assign(v);
      } /* setVector() */
  }
