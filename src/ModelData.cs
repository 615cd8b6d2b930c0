/*
 * Stores three arrays; in co each even entry gains tx and each odd entry gains ty.
 */
using java.lang;

internal class ModelData{
public int[] m_po;
public int[] m_co;
public int[] m_li;

public ModelData(int[] po,int[] co,int[] li,int ty,int tx) {
m_po=po;
m_co=co;
m_li=li;
for(int i=m_co.Length;i>0;)
 {i--;m_co[i]+=ty;
  i--;m_co[i]+=tx;}
}
}
