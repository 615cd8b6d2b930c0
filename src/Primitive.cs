/*
 * Stores one batch of lines, triangles, quads or point sprites as flat integer arrays sized from
 * the face count n. Bit flags choose whether it also gets colours per primitive or per face,
 * normals per face and texture coordinates per vertex. Callers fill the arrays returned by the
 * get...Array methods; fetching the colour, normal or texture-coordinate array marks its float
 * form stale. That float form is rebuilt on next use by getColorPtr, getNormalArray_f or
 * checkTextureCoord. The pointer getters pin their arrays with GCHandles so OpenGL can read them,
 * keeping one handle per array kind.
 */
using System;

internal class Primitive : DrawableObject3D
  {
    /// <summary>
    /// For lines, triangles and quads the type number also equals the vertices per face, and the
    /// renderer and the array sizes rely on that.
    /// </summary>
    public const int PRIMITIVE_LINES=2;
    public const int PRIMITIVE_TRIANGLES=3;
    public const int PRIMITIVE_QUADS=4;
    public const int PRIMITIVE_POINT_SPRITES=5;
    public const int TEXTURE_COLORKEY=16;
    public const int COLOR_PER_PRIMITIVE=0x00000400;
    public const int COLOR_PER_FACE=0x00000800;
    public const int NORMAL_NONE=0;
    public const int NORMAL_PER_FACE=0x00000200;
    /// <summary>
    /// The texture test accepts any bit of 0x3000, so a param with only POINT_SPRITE_PER_PRIMITIVE
    /// (0x1000) set also allocates texture arrays for triangles and quads.
    /// </summary>
    public const int TEXTURE_COORD_PER_VERTEX=0x00003000;
    public const int POINT_SPRITE_PER_PRIMITIVE=0x00001000;
    public const int POINT_SPRITE_PER_VERTEX=0x00003000;
    public int m_iPrimitiveType;

    public Primitive(int type,int param,int n)
      {
      m_iPrimitiveType=type;
      m_iCnt=n;
      // renderObject3D dispatches on this value.
      m_iType=TYPE_PRIMITIVE;
  
      // COLOR_PER_PRIMITIVE wins when both colour flags are set, and its one-element array means
      // one colour for all faces.
      if ((param & COLOR_PER_PRIMITIVE) != 0)
        {
        m_color = new int[1];
        }
      else if ((param & COLOR_PER_FACE) != 0)
        {
        m_color = new int[n];
        }
  
      switch (type)
        {
        case 2:
          		// Two x,y,z vertices per line; for example, n=5 gives 30 ints.
          		m_vertex = new int[n * 2 * 3];
          		break;
      
        case 3:
          		m_vertex = new int[n * 3 * 3];
      
          		if ((param & NORMAL_PER_FACE) != 0)
            			{
            			// One x,y,z normal per face, in fixed point with 4096 as 1.0.
            			m_normal = new int[n * 3];
            			}
      
          		if ((param & TEXTURE_COORD_PER_VERTEX) != 0)
            			{
            			// Two texel coordinates per vertex, kept as integers, plus a float copy
            			// for GL.
            			m_texOrg = new int[n * 3 * 2];
            			m_texture = new float[n * 3 * 2];
            			}
          		break;
      
        case 4:
          		// Four x,y,z vertices per quad, so 12 ints each.
          		m_vertex = new int[n * 4 * 3];
      
          		if ((param & NORMAL_PER_FACE) != 0)
            			{
            			m_normal = new int[n * 3];
            			}
      
          		if ((param & TEXTURE_COORD_PER_VERTEX) != 0)
            			{
            			m_texOrg = new int[n * 4 * 2];
            			m_texture = new float[n * 4 * 2];
            			}
          		break;
      
        case 5:
          		// One position per sprite plus eight ints of sprite data; lines and sprites get no
          		// normals or texture coordinates, whatever the flags say.
          		m_vertex = new int[n * 3];
          		m_pointsprite = new int[n * 4 * 2];
          		break;
        }
      }

    #region Constructors
    public Primitive()
      {
      }
    #endregion

    public void op_Assign(Primitive p)
      {
      }

    /// <summary>
    /// One pin slot each for the vertex, normal, texture-coordinate and colour arrays.
    /// </summary>
    private System.Runtime.InteropServices.GCHandle[] m_pin = new System.Runtime.InteropServices.GCHandle[4];

    /// <summary>
    /// Pins array a for GL until the next array in slot k, or until this primitive is collected.
    /// </summary>
    private unsafe void* pin(int k, Array a)
      {
      // The same array object keeps its handle; a new object, such as a rebuilt float array, first
      // frees the old handle, so the old array is no longer pinned.
      if (!m_pin[k].IsAllocated || m_pin[k].Target != a)
        {
        if (m_pin[k].IsAllocated)
          m_pin[k].Free();
        m_pin[k] = System.Runtime.InteropServices.GCHandle.Alloc(a, System.Runtime.InteropServices.GCHandleType.Pinned);
        }
      return (void*)m_pin[k].AddrOfPinnedObject();
      }

    ~Primitive()
      {
      foreach (System.Runtime.InteropServices.GCHandle h in m_pin)
        if (h.IsAllocated)
          h.Free();
      }

    public unsafe int* getVertexPtr()
      {
      return (int*)pin(0, m_vertex);
      }

    public unsafe float* getNormalPtr()
      {
      // Builds the per-vertex normal floats first if they are stale.
      return (float*)pin(1, getNormalArray_f());
      }

    public unsafe float* getTexCoordPtr()
      {
      return (float*)pin(2, m_texture);
      }

    /// <summary>
    /// The face colours (0xRRGGBB) as 3 floats a vertex, built again after getColorArray.
    /// </summary>
    public unsafe float* getColorPtr()
      {
      if (m_color_f == null)
        {
        // Only used with one colour per face; for example, 0xFF8000 gives 1, 0.502, 0 for every
        // vertex of that face, with red taken from bits 16 to 23.
        m_color_f = new float[m_iCnt * m_iPrimitiveType * 3];
        for (int i = 0; i < m_iCnt; i++)
          for (int j = 0; j < m_iPrimitiveType; j++)
            {
            int k = (i * m_iPrimitiveType + j) * 3;
            m_color_f[k] = ((m_color[i] >> 16) & 255) / 255f;
            m_color_f[k + 1] = ((m_color[i] >> 8) & 255) / 255f;
            m_color_f[k + 2] = (m_color[i] & 255) / 255f;
            }
        }
      return (float*)pin(3, m_color_f);
      }

    public void setTexture(Texture texture)
      {
      // Copies only the texture's GL name and size; float coordinates that were already converted
      // are not rescaled to the new size.
      m_iTex=texture.m_iTex;
      m_iTexH=texture.m_iTexH;
      m_iTexW=texture.m_iTexW;
      } /* setTexture() */

    public int[] getColorArray()
      {
      m_color_f = null;
      return m_color;
      } /* getColorArray() */

    public int[] getNormalArray()
      {
      m_normal_f = null;
      return m_normal;
      }

    public float[] getNormalArray_f()
      {
      int i, j;
      if (m_normal_f==null)
        {
        // Repeats each face normal once per vertex; for example, triangles with normal (0,0,4096)
        // get 0,0,1 three times. m_normal must be set, or this throws.
        m_normal_f = new float[m_normal.Length*m_iPrimitiveType];
  
        for (i = m_normal.Length-3; i>=0; i = i-3)
          {
          float z, x, y;
          x = (float)m_normal[i]/4096.0f;
          y = (float)m_normal[i+1]/4096.0f;
          z = (float)m_normal[i+2]/4096.0f;
          for (j = m_iPrimitiveType-1; j>=0; j--)
            {
            m_normal_f[i*m_iPrimitiveType+j*3+0] = x;
            m_normal_f[i*m_iPrimitiveType+j*3+1] = y;
            m_normal_f[i*m_iPrimitiveType+j*3+2] = z;
            }
          }
        }
      return m_normal_f;
      }

    public int[] getPointSpriteArray()
      {
      return m_pointsprite;
      } /* getPointSpriteArray() */

    public int getPrimitiveType()
      {
      return m_iPrimitiveType;
      } /* getPrimitiveType() */

    public int[] getVertexArray()
      {
      return m_vertex;
      } /* getVertexArray() */

    public void checkTextureCoord()
      {
      int i;
      // There is nothing to do unless getTextureCoordArray was called since the last conversion.
      if (m_bTextureCoord==0)
        return;
      m_bTextureCoord=0;
      for (i = m_texOrg.Length-1; i>=0; i--)
        {
        // Odd indices are v, flipped so texel row 0 maps to 1: with height 64, row 0 gives 63/63 =
        // 1 and row 63 gives 0. Even indices are u = x/(width-1). The size comes from setTexture,
        // which must run before the first draw.
        if ((i & 1) != 0)
          {
          // The integer coordinates in m_texOrg are left unchanged; only the float copy is
          // rewritten.
          m_texture[i] = (m_iTexH-m_texOrg[i]-1)/(float)(m_iTexH-1);
          }
        else
          {
          m_texture[i] = m_texOrg[i]/(float)(m_iTexW-1);
          }
        }
      } /* checkTextureCoord() */

    public int[] getTextureCoordArray()
      {
      m_bTextureCoord=1;
      return m_texOrg;
      } /* getTextureCoordArray() */

    public static void normalize(int[] ary,int index)
      {
      float f;
      long x, y, z;
      // Widened to long, so squaring large components cannot overflow int.
      x=ary[index];
      y=ary[index+1];
      z=ary[index+2];
      f=x*x+y*y+z*z;
      // Scales the vector to length 4096; for example, (3000,4000,0) gives a factor of 0.8192 and
      // becomes (2457,3276,0). A zero vector must not be passed, because the factor becomes
      // infinite.
      f=(float)Math.Sqrt((float)(4096.0*4096/f));
      ary[index]=(int)(x*f);
      ary[index+1]=(int)(y*f);
      ary[index+2]=(int)(z*f);
      } /* normalize() */

    public void setBlendMode(int mode)
      {
      // Any mode other than BLEND_NORMAL sends the primitive down the per-face path, blended with
      // alpha m_fTransparency.
      m_iBlendMode=mode;
      } /* setBlendMode() */

    public void setTransparency(float v)
      {
      m_fTransparency=v;
      } /* setTransparency() */

    public int size()
      {
      // Returns the number of faces, not the number of vertices.
      return m_iCnt;
      } /* size() */
  }
