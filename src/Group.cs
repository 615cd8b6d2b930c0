/// <summary>
/// Growable list of child objects that renderObject3D draws in order, tagged TYPE_GROUP for that
/// dispatch. Storage starts at 256 slots and grows by 256, copying the old entries, whenever it is
/// full; m_iNum counts the filled slots, and getElement reads a slot without checking it against
/// that count.
/// </summary>
internal class Group : DrawableObject3D
  {
    public Object3D[] m_oa;
    public int m_iNum;

    #region Constructors
    public Group()
      {
      m_oa = new Object3D[256];
      m_iNum = 0;
      m_iType = TYPE_GROUP;
      }
    #endregion

    public void addElement(Object3D obj)
      {
      Object3D[] oa = null;
      if (m_oa.Length<=m_iNum)
        {
        oa = new Object3D[m_oa.Length+256];
        JSystem.arraycopy(m_oa,0,oa,0,m_oa.Length);
        m_oa = oa;
        }
      m_oa[m_iNum] = obj;
      m_iNum++;
      } /* addElement() */

    public Object3D getElement(int index)
      {
      return m_oa[index];
      } /* getElement() */

    public int getNumElements()
      {
      return m_iNum;
      } /* getNumElements() */
  }
