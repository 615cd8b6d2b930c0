/*
 * Merges many TU3D pieces, each scaled, turned and placed, into flat arrays split by kind and by
 * whether faces get normals, then builds one Group drawn at a fixed translation. addElement routes
 * each TU3D to the colour lists or the texture lists, and add appends another group's lists.
 * getGroup builds the Group once, cutting large lists into chunks and computing face normals.
 * start resets the translation, drops the cached Group and frees any GL display list.
 */
using java.io;
using java.lang;
using System;
using System.Runtime.InteropServices;

internal class TU3DGroup : JObject,IDisposable{
public Group m_gr;
public float m_tx,m_ty,m_tz;
public Texture m_tex;

public int[] m_lv,m_lc;                                    // GL_LINE
public int[] m_tcpv,m_tcnv,m_tcpc,m_tcnc;                  // GL_TRIANGLE_FAN_COLOR
public int[] m_ttpv,m_ttnv,m_ttpt,m_ttnt;                  // GL_TRIANGLE_FAN_TEXTURE
public int[] m_qcpv,m_qcnv,m_qcpc,m_qcnc;                  // GL_QUAD_FAN_COLOR
public int[] m_qtpv,m_qtnv,m_qtpt,m_qtnt;                  // GL_QUAD_FAN_TEXTURE
/// <summary>
/// A nonzero value names a GL display list that deleteDList frees and then resets to 0.
/// </summary>
public uint m_uiDList;


/// <summary>
/// Copies only the texture and the translation; the geometry lists start empty.
/// </summary>
public TU3DGroup(TU3DGroup o) {

 m_tex=o.m_tex;
 start(o.m_tx,o.m_ty,o.m_tz);
}

public TU3DGroup(float x,float y,float z,Texture tex) {
 m_tex=tex;
 start(x,y,z);
}

public TU3DGroup(float x,float y,float z) {

 start(x,y,z);
}

private void onDispose() {
deleteDList();
}

private void onFinalize() {
deleteDList();
}

public void deleteDList() {
// Zeroing after the delete makes any repeated call, from start or from Dispose, do nothing.
if(m_uiDList!=0) {
Module1.glDeleteLists(m_uiDList,1);
m_uiDList=0;
}}

/// <summary>
/// Keeps the geometry lists; clearing m_gr makes the next getGroup rebuild from them.
/// </summary>
public void start(float x,float y,float z) {
m_gr=null;
m_tx=x;
m_ty=y;
m_tz=z;
deleteDList();}

/// <summary>
/// Appended lists reach the Group only if getGroup has not built it yet or start has cleared it.
/// </summary>
public void add(TU3DGroup o) {
m_lv=TUJLib.arrayadd(m_lv,o.m_lv);
m_lc=TUJLib.arrayadd(m_lc,o.m_lc);

m_tcpv=TUJLib.arrayadd(m_tcpv,o.m_tcpv);
m_tcnv=TUJLib.arrayadd(m_tcnv,o.m_tcnv);
m_tcpc=TUJLib.arrayadd(m_tcpc,o.m_tcpc);
m_tcnc=TUJLib.arrayadd(m_tcnc,o.m_tcnc);

m_ttpv=TUJLib.arrayadd(m_ttpv,o.m_ttpv);
m_ttnv=TUJLib.arrayadd(m_ttnv,o.m_ttnv);
m_ttpt=TUJLib.arrayadd(m_ttpt,o.m_ttpt);
m_ttnt=TUJLib.arrayadd(m_ttnt,o.m_ttnt);

m_qcpv=TUJLib.arrayadd(m_qcpv,o.m_qcpv);
m_qcnv=TUJLib.arrayadd(m_qcnv,o.m_qcnv);
m_qcpc=TUJLib.arrayadd(m_qcpc,o.m_qcpc);
m_qcnc=TUJLib.arrayadd(m_qcnc,o.m_qcnc);

m_qtpv=TUJLib.arrayadd(m_qtpv,o.m_qtpv);
m_qtnv=TUJLib.arrayadd(m_qtnv,o.m_qtnv);
m_qtpt=TUJLib.arrayadd(m_qtpt,o.m_qtpt);
m_qtnt=TUJLib.arrayadd(m_qtnt,o.m_qtnt);}

public void addElement(TU3D t3,byte nor,double z,double y,double x,double ha,double za,double sx,double sz) {
if(t3.isTexture()!=0) addElementT(t3,nor,z,y,x,ha,za,sx,sz);
else                 addElementC(t3,nor,z,y,x,ha,za,sx,sz);}

public void addElement(TU3D t3,byte nor,double z,double y,double x,double ha,double za,double sx) {addElement(t3,nor,z,y,x,ha,za,sx,1);}

public void addElement(TU3D t3,byte nor,double z,double y,double x,double ha) {addElement(t3,nor,z,y,x,ha,0,1,1);}

/// <summary>
/// Lines go in whatever nor is. With a nonzero nor, t3's p faces stay in the p lists and keep their
/// normals; with zero they join the n lists. t3's n faces always go to the n lists.
/// </summary>
public void addElementC(TU3D t3,byte nor,double z,double y,double x,double ha,double za,double sx,double sz) {

m_lv=addVertexArray(2,m_lv     ,t3,0,z,y,x,ha,za,sx,sz);
m_lc=addColorArray (2,m_lc     ,t3,0);

if(nor!=0) {

m_tcpv=addVertexArray(3,m_tcpv,t3,1,z,y,x,ha,za,sx,sz);
m_tcpc=addColorArray (3,m_tcpc,t3,1);

m_qcpv=addVertexArray(4,m_qcpv,t3,1,z,y,x,ha,za,sx,sz);
m_qcpc=addColorArray (4,m_qcpc,t3,1);

} else {

m_tcnv=addVertexArray(3,m_tcnv,t3,1,z,y,x,ha,za,sx,sz);
m_tcnc=addColorArray (3,m_tcnc,t3,1);

m_qcnv=addVertexArray(4,m_qcnv,t3,1,z,y,x,ha,za,sx,sz);
m_qcnc=addColorArray (4,m_qcnc,t3,1);}

m_tcnv=addVertexArray(3,m_tcnv,t3,0,z,y,x,ha,za,sx,sz);
m_tcnc=addColorArray (3,m_tcnc,t3,0);

m_qcnv=addVertexArray(4,m_qcnv,t3,0,z,y,x,ha,za,sx,sz);
m_qcnc=addColorArray (4,m_qcnc,t3,0);}

/// <summary>
/// Same routing as addElementC but for the textured lists; no lines are taken.
/// </summary>
public void addElementT(TU3D t3,byte nor,double z,double y,double x,double ha,double za,double sx,double sz) {
if(nor!=0) {

m_ttpv=addVertexArray   (3,m_ttpv,t3,1,z,y,x,ha,za,sx,sz);
m_ttpt=addTextureCoordArray(3,m_ttpt,t3,1);

m_qtpv=addVertexArray   (4,m_qtpv,t3,1,z,y,x,ha,za,sx,sz);
m_qtpt=addTextureCoordArray(4,m_qtpt,t3,1);

} else {

m_ttnv=addVertexArray   (3,m_ttnv,t3,1,z,y,x,ha,za,sx,sz);
m_ttnt=addTextureCoordArray(3,m_ttnt,t3,1);

m_qtnv=addVertexArray   (4,m_qtnv,t3,1,z,y,x,ha,za,sx,sz);
m_qtnt=addTextureCoordArray(4,m_qtnt,t3,1);

}

m_ttnv=addVertexArray   (3,m_ttnv,t3,0,z,y,x,ha,za,sx,sz);
m_ttnt=addTextureCoordArray(3,m_ttnt,t3,0);

m_qtnv=addVertexArray   (4,m_qtnv,t3,0,z,y,x,ha,za,sx,sz);
m_qtnt=addTextureCoordArray(4,m_qtnt,t3,0);}

public int[] addVertexArray(int type,int[] v,TU3D t3,byte nor,double z,double y,double x,double ha,double za,double sx,double sz) {
return TUJLib.arrayadd(v,t3.getVertexArray(type,nor,z,y,x,ha,za,sx,sz));}

public int[] addColorArray(int type,int[] a,TU3D t3,byte nor) {
return TUJLib.arrayadd(a,t3.getColorArray(type,nor));}

public int[] addTextureCoordArray(int type,int[] a,TU3D t3,byte nor) {
return TUJLib.arrayadd(a,t3.getTextureCoordArray(type,nor));}

public void addGroupPrimitive(int type,int param,int n,int[] ve,int[] tc,int[] co) {int i,j,k;Primitive pmt=null;
 int verts=2,last;
 if(type==3)verts=3;
 if(type==4)verts=4;
 // Cuts n faces into Primitives of at most 32767. n = 70000 gives last = 2 and chunks of 32767,
 // 32767 and 4466, each read from face offset k.
 for(i=0,last=n/32767 ;i<=last ;++i) {
  j=i==last?n%32767:32767;k=i*32767;
  pmt=new Primitive(type,param,j);
  JSystem.arraycopy(ve,k*verts*3,pmt.getVertexArray(),   0,j*verts*3);
  // Texture coordinates take 2 ints per vertex and colours one per face, and each textured chunk
  // gets m_tex.
  if(tc!=null) {JSystem.arraycopy(tc,k*verts*2,pmt.getTextureCoordArray(),0,j*verts*2);pmt.setTexture(m_tex);}
  else         JSystem.arraycopy(co,k    ,pmt.getColorArray(),       0,j);
  if((param&Primitive.NORMAL_PER_FACE)!=0) createNormalArray(pmt);
  m_gr.addElement(pmt);
  }
 }

public void addPrimitiveC(int type,int param,int[] ve,int[] co) {
if(ve==null) return;
if(co==null) return;
// There is one colour per face, so the colour count is the face count.
addGroupPrimitive(type,param|Primitive.COLOR_PER_FACE,co.Length,ve,null,co);
}

public void addPrimitiveT(int type,int param,int[] ve,int[] tc) {
if(ve==null) return;
if(tc==null) return;

int n ;
// The face count comes from the vertex list: 12 ints per quad, 9 per triangle.
if(type==4) n=12;
else        n= 9;
addGroupPrimitive(type,param|Primitive.TEXTURE_COORD_PER_VERTEX|Primitive.TEXTURE_COLORKEY,ve.Length/n,ve,tc,null);
}

public static Vector3D createNormalArray(int[] ia,int idx) {Vector3D v3=null,vl=null;

// Edge vectors run from the face's first vertex to its second and third, and v3 is returned after
// v3.cross(vl).
v3=new Vector3D(ia[idx+3]-ia[idx  ],ia[idx+4]-ia[idx+1],ia[idx+5]-ia[idx+2]);
vl=new Vector3D(ia[idx+6]-ia[idx  ],ia[idx+7]-ia[idx+1],ia[idx+8]-ia[idx+2]);
v3.cross(vl);
return v3;}

public static void createNormalArray(Primitive pr) {int i;
 int[] na=null;Vector3D vn=null;
 // The vertex stride is 12 ints for quads and 9 for triangles; only the first three vertices of
 // each face are used.
 int m=12;
 if(pr.getPrimitiveType()==3)m=9;
   na=pr.getNormalArray();
   for(i=0;i<pr.size();++i) {
     vn=createNormalArray(pr.getVertexArray(),i*m);
     // Components are scaled by 4096 into ints, so 0.5 becomes 2048, before Primitive.normalize.
     na[i*3  ]=(int)(vn.getX()*4096);
     na[i*3+1]=(int)(vn.getY()*4096);
     na[i*3+2]=(int)(vn.getZ()*4096);
     Primitive.normalize(na,i*3);
 }}

public Group getGroup() {
// Lines come first, then triangles coloured then textured, then quads in the same way; each p list
// comes before its n list and gets per-face normals.
if(m_gr==null) {
 m_gr=new Group();
 addPrimitiveC(2,0  ,m_lv,  m_lc);
 addPrimitiveC(3,Primitive.NORMAL_PER_FACE,m_tcpv,m_tcpc);
 addPrimitiveC(3,0  ,m_tcnv,m_tcnc);
 addPrimitiveT(3,Primitive.NORMAL_PER_FACE,m_ttpv,m_ttpt);
 addPrimitiveT(3,0  ,m_ttnv,m_ttnt);
 addPrimitiveC(4,Primitive.NORMAL_PER_FACE,m_qcpv,m_qcpc);
 addPrimitiveC(4,0  ,m_qcnv,m_qcnc);
 addPrimitiveT(4,Primitive.NORMAL_PER_FACE,m_qtpv,m_qtpt);
 addPrimitiveT(4,0  ,m_qtnv,m_qtnt);
}
return m_gr ;}

public byte render(Graphics3D g3) {
Transform tr;
// A fresh Transform is made on each call, so the group is always drawn at m_tx, m_ty, m_tz, and
// the result is always 0.
tr=new Transform();
tr.translate(m_tx,m_ty,m_tz);
g3.renderObject3D(getGroup(),tr);
return 0;}

/// <summary>
/// Both branches free the display list; Dispose() takes the true branch and suppresses
/// finalization.
/// </summary>
protected virtual void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing) {
if (disposing) { this.onDispose(); } else {
 this.onFinalize(); }
}

public void Dispose() {Dispose(true);GC.SuppressFinalize(this);}
}
