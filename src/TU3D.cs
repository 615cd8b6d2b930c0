/*
 * Collects line, triangle and quad geometry as flat int arrays, split into p and n lists, and
 * turns them into a renderable Group. Geometry comes in through the tagged-stream constructors, a
 * sharing copy, or addTU3D merging another instance at an offset. getGroup builds and caches one
 * Group for each nor setting through addPrimitive. The getters hand single lists, with vertices
 * scaled, turned and moved, to TU3DGroup.
 */
using java.io;
using System;

internal class TU3D : java.lang.JObject{
public int[] m_lv,m_lc;                                                         // GL_LINE
public int[] m_tpv,m_tnv,m_tpc,m_tnc,m_tpt,m_tnt;                               // GL_TRIANGLE_FAN
public int[] m_qpv,m_qnv,m_qpc,m_qnc,m_qpt,m_qnt;                               // GL_QUAD_FAN
public Group m_grn,m_grp;

/// <summary>
/// Shares the source's arrays rather than copying them, so setColor on either one changes both; the
/// cached Groups are not taken over.
/// </summary>
public TU3D(TU3D t3){
m_lv=t3.m_lv;
m_lc=t3.m_lc;

m_tpv=t3.m_tpv;
m_tnv=t3.m_tnv;
m_tpc=t3.m_tpc;
m_tnc=t3.m_tnc;
m_tpt=t3.m_tpt;
m_tnt=t3.m_tnt;

m_qpv=t3.m_qpv;
m_qnv=t3.m_qnv;
m_qpc=t3.m_qpc;
m_qnc=t3.m_qnc;
m_qpt=t3.m_qpt;
m_qnt=t3.m_qnt;
}


/// <summary>
/// Reads ve as a tagged stream in which tag 3 is followed by 9 ints and tag 4 by 12. For each face
/// li gives a flag: a negative one sends it to the p lists, any other value to the n lists. tc is
/// read 6 or 8 ints per face whichever list is chosen, and no colours are set.
/// </summary>
public TU3D(int[] ve,int[] tc,int[] li,int y,int x){
int oi,ti,li_i;

for(oi=ti=li_i=0 ;oi<ve.Length ;){
 switch(ve[oi++]) {
 case 3: if(li[li_i++]<0) {
          m_tpv=TUJLib.arrayadd(m_tpv,ve,oi,9);
          m_tpt=addTextureCoord(m_tpt,tc,ti,6,y,x); }
         else {
          m_tnv=TUJLib.arrayadd(m_tnv,ve,oi,9);
          m_tnt=addTextureCoord(m_tnt,tc,ti,6,y,x); }
         oi+=9; ti+=6; break;
 case 4: if(li[li_i++]<0) {
          m_qpv=TUJLib.arrayadd(m_qpv,ve,oi,12);
          m_qpt=addTextureCoord(m_qpt,tc,ti,8,y,x); }
         else {
          m_qnv=TUJLib.arrayadd(m_qnv,ve,oi,12);
          m_qnt=addTextureCoord(m_qnt,tc,ti,8,y,x); }
         oi+=12; ti+=8; break;
 }}}


/// <summary>
/// Same tagged stream plus tag 2 for lines with 6 ints. Each face takes the next cl entry as its
/// single colour, and every triangle and quad goes to the p lists.
/// </summary>
public TU3D(int[] ve,int[] cl) {
int oi,ci;

for(oi=ci=0;oi<ve.Length;){
 switch(ve[oi++]){
 case 2: m_lv=TUJLib.arrayadd(m_lv,ve,oi,6);
         m_lc=TUJLib.agg(m_lc,cl[ci++]);
         oi+=6; break;
 case 3: m_tpv=TUJLib.arrayadd(m_tpv,ve,oi,9);
         m_tpc=TUJLib.agg(m_tpc,cl[ci++]);
         oi+=9; break;
 case 4: m_qpv=TUJLib.arrayadd(m_qpv,ve,oi,12);
         m_qpc=TUJLib.agg(m_qpc,cl[ci++]);
         oi+=12; break;
 }}}


/// <summary>
/// Adds nothing when va is null, or when both ca and tc are null. The primitive count is va.Length
/// divided by 3n, n (2, 3 or 4) vertices of 3 coordinates each.
/// </summary>
public void addPrimitive(Group gr,int type,byte nor,int[] va,int[] ca,int[] tc) {int param=0,n=2;Primitive pmt;
if(va!=null){
if(nor!=0) param=Primitive.NORMAL_PER_FACE;
if(type==3) n=3;
if(type==4) n=4;
if(ca!=null) param|=Primitive.COLOR_PER_FACE;
else if(tc!=null) param|=Primitive.TEXTURE_COORD_PER_VERTEX|Primitive.TEXTURE_COLORKEY;
else return;
// With type 3 and 18 ints in va this makes 18/9 = 2 triangles.
pmt=new Primitive(type,param,va.Length/(n*3));
JSystem.arraycopy(va,0,pmt.getVertexArray(),0,va.Length);
if(ca!=null) JSystem.arraycopy(ca,0,pmt.getColorArray(),0,ca.Length);
else         JSystem.arraycopy(tc,0,pmt.getTextureCoordArray(),0,tc.Length);
gr.addElement(pmt);
}}

/// <summary>
/// Moves t3's vertices by x, y and z through addVertex; colours and texture coordinates are
/// appended unchanged.
/// </summary>
public void addTU3D(TU3D t3,int z,int y,int x) {
m_lv=TUJLib.arrayadd(m_lv,addVertex(t3.m_lv,z,y,x));
m_lc=TUJLib.arrayadd(m_lc,t3.m_lc);
m_tpv=TUJLib.arrayadd(m_tpv,addVertex(t3.m_tpv,z,y,x));
m_tnv=TUJLib.arrayadd(m_tnv,addVertex(t3.m_tnv,z,y,x));
m_tpc=TUJLib.arrayadd(m_tpc,t3.m_tpc);
m_tnc=TUJLib.arrayadd(m_tnc,t3.m_tnc);
m_tpt=TUJLib.arrayadd(m_tpt,t3.m_tpt);
m_tnt=TUJLib.arrayadd(m_tnt,t3.m_tnt);
m_qpv=TUJLib.arrayadd(m_qpv,addVertex(t3.m_qpv,z,y,x));
m_qnv=TUJLib.arrayadd(m_qnv,addVertex(t3.m_qnv,z,y,x));
m_qpc=TUJLib.arrayadd(m_qpc,t3.m_qpc);
m_qnc=TUJLib.arrayadd(m_qnc,t3.m_qnc);
m_qpt=TUJLib.arrayadd(m_qpt,t3.m_qpt);
m_qnt=TUJLib.arrayadd(m_qnt,t3.m_qnt);}

/// <summary>
/// Works on pairs: x goes to the first int of each, y to the second, so size 6 gives three shifted
/// pairs.
/// </summary>
public int[] addTextureCoord(int[] dest,int[] src,int idx,int size,int y,int x) {int i;int[] ia=null;
ia=new int[size];
for(i=0;size>0;size-=2) {ia[i++]=src[idx++]+x;
 ia[i++]=src[idx++]+y;}
return TUJLib.arrayadd(dest,ia);}

/// <summary>
/// Returns null for null input; otherwise ints are taken as triples with x added to the first, y to
/// the second and z to the third.
/// </summary>
public int[] addVertex(int[] src,int z,int y,int x) {int i,n;int[] dst=null;
int[] ret;
if(src==null) ret=null;
else {n=src.Length;dst=new int[n];
 for(i=n-3;i>=0;i-=3) {dst[i]=src[i]+x;
  dst[i+1]=src[i+1]+y;
  dst[i+2]=src[i+2]+z;}
 ret=dst;
}return ret;}

/// <summary>
/// Lines ignore nor. Otherwise a nonzero nor picks the p list and zero picks the n list, quads for
/// type 4 and triangles for any other type.
/// </summary>
public int[] getColorArray(int type,byte nor) {int[] ia;
if(type==2)
 ia=m_lc;
else if(nor!=0)
 if(type==4)
  ia=m_qpc;
 else
  ia=m_tpc;
else
 if(type==4)
  ia=m_qnc;
 else
  ia=m_tnc;
return ia;}

/// <summary>
/// The Group holds copies of the arrays, so changes made after it is cached, by addTU3D or
/// setColor, do not reach it.
/// </summary>
public Group getGroup(byte nor) {Group gr=null;Group ge;
if(nor!=0) gr=m_grp;
else       gr=m_grn;
if(gr!=null) ge=gr;
else {
 gr=new Group();
 addPrimitive(gr,2,0,m_lv,m_lc,      null);
 addPrimitive(gr,3,nor,m_tpv,m_tpc,  m_tpt);
 addPrimitive(gr,3,0,m_tnv,m_tnc,  m_tnt);
 addPrimitive(gr,4,nor,m_qpv,m_qpc,  m_qpt);
 addPrimitive(gr,4,0,m_qnv,m_qnc,  m_qnt);
 if(nor!=0) m_grp=gr;
 else m_grn=gr;
 ge=gr;
}return ge;}

public int[] getTextureCoordArray(int type,byte nor) {int[] ia;
if(nor!=0)
 if(type==4)
  ia=m_qpt;
 else
  ia=m_tpt;
else
 if(type==4)
  ia=m_qnt;
 else
  ia=m_tnt;
return ia;}

/// <summary>
/// Scales the first coordinate by sx and the third by sz, turns by ha and za, and adds x, y and z,
/// adding .5 before the int cast. Example: vertex (10,0,0) with ha = π/2, za = 0 and zero offsets
/// gives (0,10,0).
/// </summary>
public static int[] getVertexArray(int[] v,double z,double y,double x,double ha,double za,double sx,double sz) {int i,n;int[] ia=null;
double a=0,b=0,c=0;
double px,py;

int[] ret;
 if(v==null) ret=null;
 else {
  n=v.Length;
  ia=new int[n];
  py=Math.Cos(ha);
  px=Math.Sin(ha);
  double r =Math.Cos(za);
  double s=Math.Sin(za);
  for(i=n-3;i>=0;i-=3) {
   c=v[i+2]*sz;
   b=v[i+1];
   a=v[i]*sx;
   ia[i]  =(int)(a*py*r-b*px-c*s+.5+x);
   ia[i+1]=(int)(b*py+a*px+.5+y);
   ia[i+2]=(int)(c+a*s+.5+z);
  }
  ret=ia;
 }
 return ret;}


public int[] getVertexArray(int type,byte nor,double z,double y,double x,double ha,double za,double sx,double sz) {int[] ia;
if(type==2){
 ia=getVertexArray(m_lv,z,y,x,ha,za,sx,sz);          // Line
}else if(nor!=0){
 if(type==4) ia=getVertexArray(m_qpv,z,y,x,ha,za,sx,sz); // Tri/Quad Primitive
 else        ia=getVertexArray(m_tpv,z,y,x,ha,za,sx,sz);
}else{
 if(type==4) ia=getVertexArray(m_qnv,z,y,x,ha,za,sx,sz); // Tri/Quad
 else        ia=getVertexArray(m_tnv,z,y,x,ha,za,sx,sz);
}return ia;}

/// <summary>
/// TU3DGroup.addElement uses this to choose the texture lists over the colour lists.
/// </summary>
public byte isTexture() {byte b;
if(m_tpt==null&&m_tnt==null&&m_qpt==null&&m_qnt==null)b=0;
else b=1;
return b;}

public void render(Graphics3D g3,Transform tr,byte nor) {
g3.renderObject3D(getGroup(nor),tr);}

/// <summary>
/// Recolours only the p-list quads, if there are any.
/// </summary>
public void setColor(int clr) {int i;
if(m_qpc!=null)
for(i=m_qpc.Length-1;i>=0;i--) m_qpc[i]=clr;
}
}
