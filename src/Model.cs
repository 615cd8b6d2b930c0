using System;

/// <summary>
/// A small 3D model: a group of up to four primitives (triangles or quads, without or with
/// normals).
/// </summary>
internal class Model
  {
    public Group m_gr = new Group();
    public Primitive m_prTN, m_prTP, m_prQN, m_prQP;

    /// <summary>
    /// Five (colour, -1) pairs: four walls and the roof.
    /// </summary>
    int[] m_c;

    public void setColor(int[] c)
      {
      m_c = c;
      }

    /// <summary>
    /// Paints the faces of each primitive that has face colours with the stored colours in turn,
    /// starting at pair n.
    /// </summary>
    public void useColor(int n)
      {
      foreach (Primitive p in new Primitive[] { m_prTN, m_prTP, m_prQN, m_prQP })
        {
        int[] a = p == null ? null : p.getColorArray();
        for (int k = 0; a != null && k < a.Length; k++)
          a[k] = m_c[(n + k) * 2 % m_c.Length];
        }
      }
  }
