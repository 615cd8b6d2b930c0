/// <summary>
/// Collects a translation, a list of rotations and a scale that Graphics3D.reflectTransform applies
/// inside a pushed matrix. translate adds to the current offset, scale replaces the previous scale,
/// and each rotate appends four floats.
/// </summary>
internal class Transform
  {
    public float m_fTranslateX, m_fTranslateY, m_fTranslateZ;
    public float m_fScaleX, m_fScaleY, m_fScaleZ;
    public float[] m_fRotate=null;

    #region Constructors
    public Transform(Transform obj)
      {
      op_Assign(obj);
      }

    public Transform()
      {
      // Starts as the identity: unit scale, no rotations and zero translation.
      m_fScaleX=m_fScaleY=m_fScaleZ=1.0f;
      m_fRotate = new float[0];
      }
    #endregion

    public void op_Assign(Transform t)
      {
      }

    public void lookAt(Vector3D position,Vector3D look,Vector3D up)
      {
      // Acts at once on the current GL matrix and stores nothing in this transform.
      Module1.gluLookAt(position.m_x,position.m_y,position.m_z,
                 look.m_x,look.m_y,look.m_z,
                 up.m_x,up.m_y,up.m_z);
      }

    public void rotate(float x,float y,float z,float angle)
      {
      // Stored as the angle followed by the axis, the order glRotatef takes; for example,
      // rotate(0,1,0,45) appends 45,0,1,0.
      m_fRotate = TUJLib.arrayadd(m_fRotate,angle);
      m_fRotate = TUJLib.arrayadd(m_fRotate,x);
      m_fRotate = TUJLib.arrayadd(m_fRotate,y);
      m_fRotate = TUJLib.arrayadd(m_fRotate,z);
      }

    public void scale(float x,float y,float z)
      {
      m_fScaleX=x;
      m_fScaleY=y;
      m_fScaleZ=z;
      }

    public void translate(float x,float y,float z)
      {
      m_fTranslateX=m_fTranslateX+x;
      m_fTranslateY=m_fTranslateY+y;
      m_fTranslateZ=m_fTranslateZ+z;
      }
  }
