internal partial class Object3D : JObject
  {
    public const int TYPE_PRIMITIVE=6;
    public const int TYPE_GROUP=7;
    /// <summary>
    /// Texture name and size, copied from a Texture by Primitive.setTexture; checkTextureCoord uses
    /// the size to turn integer texel coordinates into 0..1 floats.
    /// </summary>
    public uint m_iTex;
    public int m_iTexH;
    public int m_iTexW;
    public int[] m_texOrg;
    public float[] m_texture;
    /// <summary>
    /// Set to 1 when getTextureCoordArray hands out the integer coordinates, and cleared once they
    /// are converted.
    /// </summary>
    public byte m_bTextureCoord;
    public int m_iType;

    public static Texture createInstance(InputStream @is)
      {
      int[] textureSize = new int[3];
      // Forwards to the three-argument overload with a new three-element size array and null.
      return createInstance(@is, textureSize, null);
      }
  }
