/// <summary>
/// Plain float x, y, z vector with copying and an in-place cross product.
/// </summary>
internal class Vector3D
  {
    public float m_x,m_y,m_z;

    #region Constructors
    public Vector3D(Vector3D v)
      {
      op_Assign(v);
      }

    public Vector3D()
      {
      }

    public Vector3D(float x,float y,float z)
      {
      m_x=x;
      m_y=y;
      m_z=z;
      }
    #endregion

    public void op_Assign(Vector3D v)
      {
      m_x=v.m_x;
      m_y=v.m_y;
      m_z=v.m_z;
      }
    public void cross(Vector3D v)
      {
      // The old components are saved first because each new one needs two of them; for example,
      // (1,0,0) crossed with (0,1,0) becomes (0,0,1).
      float fx,fy,fz;
      fx=m_x;
      fy=m_y;
      fz=m_z;
      m_x=fy*v.m_z-fz*v.m_y;
      m_y=fz*v.m_x-fx*v.m_z;
      m_z=fx*v.m_y-fy*v.m_x;
      }

    public float getX()
      {
      return m_x;
      } /* getX() */

    public float getY()
      {
      return m_y;
      } /* getY() */

    public float getZ()
      {
      return m_z;
      } /* getZ() */
  }
