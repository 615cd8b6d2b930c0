/// <summary>
/// Drawing data common to renderable 3D objects: blend mode, face count, transparency, and the
/// integer colour, normal, vertex and point sprite arrays with their float forms.
/// </summary>
internal class DrawableObject3D : Object3D
  {
    public const int BLEND_NORMAL=0;
    public const int BLEND_ALPHA=0x20;
    public const int BLEND_ADD=0x40;
    public int m_iBlendMode;
    public int m_iCnt;
    public float m_fTransparency;
    public int[] m_color=null;
    public float[] m_color_f;
    public int[] m_normal = null;
    public float[] m_normal_f;
    public int[] m_vertex;
    public int[] m_pointsprite = null;
  }
