using System;

/// <summary>
/// A small 3D model: a group of up to four primitives (triangles or quads, without or with
/// normals).
/// </summary>
internal class Model
  {
    public Group m_gr = new Group();
    public Primitive m_prTN, m_prTP, m_prQN, m_prQP;

    public void setColor(int[] c)
      {
      throw new NotImplementedException();
      }

    public void useColor(int n)
      {
      throw new NotImplementedException();
      }
  }
