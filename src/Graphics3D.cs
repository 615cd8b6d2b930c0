internal partial class Graphics3D
  {
    /// <summary>
    /// OpenGL enumerant values passed straight to the gl functions; GL_COLOR_BUFFER_BIT and
    /// GL_LIGHT0 share 16384 because they belong to different parameter sets.
    /// </summary>
    internal const uint GL_LINES = 1;
    private const uint GL_TRIANGLES = 4;
    internal const uint GL_QUADS = 7;
    internal const uint GL_DEPTH_BUFFER_BIT = 256;
    private const uint GL_GREATER = 516;
    private const uint GL_SRC_ALPHA = 770;
    private const uint GL_ONE_MINUS_SRC_ALPHA = 771;
    private const uint GL_BACK = 1029;
    internal const uint GL_CULL_FACE = 2884;
    private const uint GL_LIGHTING = 2896;
    internal const uint GL_DEPTH_TEST = 2929;
    private const uint GL_ALPHA_TEST = 3008;
    private const uint GL_BLEND = 3042;
    internal const uint GL_TEXTURE_2D = 3553;
    private const uint GL_INT = 5124;
    private const uint GL_FLOAT = 5126;
    internal const uint GL_MODELVIEW = 5888;
    internal const uint GL_PROJECTION = 5889;
    internal const int GL_LINEAR = 9729;
    private const uint GL_TEXTURE_MAG_FILTER = 10240;
    internal const uint GL_TEXTURE_MIN_FILTER = 10241;
    private const uint GL_TEXTURE_WRAP_S = 10242;
    private const uint GL_TEXTURE_WRAP_T = 10243;
    private const uint GL_COLOR_BUFFER_BIT = 16384;
    internal const uint GL_LIGHT0 = 16384;
    private const uint GL_VERTEX_ARRAY = 32884;
    private const uint GL_NORMAL_ARRAY = 32885;
    private const uint GL_COLOR_ARRAY = 32886;
    private const uint GL_TEXTURE_COORD_ARRAY = 32888;
    private const int GL_CLAMP_TO_EDGE = 33071;

    /// <summary>
    /// Sets up the current GL context for depth-tested drawing with back faces culled, clears
    /// colour and depth, and resets the current matrix; a GL context must already be current.
    /// </summary>
    public Graphics3D(float red,float green,float blue)
      {
      Module1.glEnable(GL_DEPTH_TEST);
      Module1.glEnable(GL_CULL_FACE);
      Module1.glCullFace(GL_BACK);
      // The clear colour gets alpha 0, and depth clears to the far value 1.0.
      Module1.glClearColor(red,green,blue,0);
      Module1.glClearDepth(1.0);
      // Light 0 only has an effect while GL_LIGHTING is on, which renderObject3D_Primitive enables
      // just for primitives with normals.
      Module1.glEnable(GL_LIGHT0);
      Module1.glClear(GL_COLOR_BUFFER_BIT | GL_DEPTH_BUFFER_BIT);
      Module1.glLoadIdentity();
      }

    public Graphics3D()
      {
      // This builds a second instance and drops it, so only its GL calls take effect (clear colour
      // 0.8, 0.9, 1.0); this instance's fields keep their defaults.
      new Graphics3D(0.8f,0.9f,1.0f);
      }

    /// <summary>
    /// Ambient and directional light settings; flushBuffer sets both flag fields back to 0 and
    /// leaves the other values as they are.
    /// </summary>
    private int m_bLightAMBIENT;
    private float m_fLightAMBIENT;
    private int m_iLightAMBIENT;
    private readonly Vector3D m_vLightDIRECTIONAL = new Vector3D();
    /// <summary>
    /// Set to -1 at the start of every renderObject3D call, including the recursive calls for group
    /// members.
    /// </summary>
    private static int s_iMaterial;
    private int m_bLightDIRECTIONAL;
    private float m_fLightDIRECTIONAL;
    /// <summary>
    /// Viewport size from the last setParallelView or setPerspectiveView call, shared by all
    /// instances.
    /// </summary>
    public static int m_iSY, m_iSX;

    public void flushBuffer()
      {
      m_bLightAMBIENT=0;
      m_bLightDIRECTIONAL=0;
      } /* flushBuffer() */

    public static void m_glNormal3iv(int[] v,int i)
      {
      // Normals are fixed point with 4096 as 1.0; for example, (0,4096,-2048) becomes (0,1,-0.5).
      Module1.glNormal3f((v[i+0])/4096.0f,
                  (v[i+1])/4096.0f,
                  (v[i+2])/4096.0f);
      } /* m_glNormal3iv() */

    public static void m_glNormal3fv(float[] v,int i)
      {
      Module1.glNormal3f(v[i+0],
                  v[i+1],
                  v[i+2]);
      } /* m_glNormal3fv() */

    public static void m_glVertex3iv(int[] v,int i)
      {
      // Vertices are passed as unscaled integers; i is the index of the x component.
      Module1.glVertex3i(v[i+0],
                  v[i+1],
                  v[i+2]);
      } /* m_glVertex3iv() */

    public void reflectTexture(Primitive pr)
      {
      // m_texture is the float coordinate array, so a primitive counts as textured when it was
      // built with texture coordinates.
      if (pr.m_texture==null)
        return;
      // Rebuilds the float coordinates if getTextureCoordArray handed out the integer ones since
      // the last build.
      pr.checkTextureCoord();
      Module1.glBindTexture(GL_TEXTURE_2D,pr.m_iTex);
      // Fragments with alpha 0.5 or less are discarded, so transparent texels cut holes without
      // needing blending.
      Module1.glEnable(GL_ALPHA_TEST);
      Module1.glAlphaFunc(GL_GREATER,0.5f);
      // Linear filtering and edge clamping are set again on the bound texture every time it is
      // used.
      Module1.glTexParameteri(GL_TEXTURE_2D,GL_TEXTURE_MIN_FILTER,GL_LINEAR);
      Module1.glTexParameteri(GL_TEXTURE_2D,GL_TEXTURE_MAG_FILTER,GL_LINEAR);
      Module1.glTexParameteri(GL_TEXTURE_2D,GL_TEXTURE_WRAP_S,GL_CLAMP_TO_EDGE);
      Module1.glTexParameteri(GL_TEXTURE_2D,GL_TEXTURE_WRAP_T,GL_CLAMP_TO_EDGE);
      // renderObject3D_Primitive disables texturing, unbinds the texture and turns off the alpha
      // test after drawing.
      Module1.glEnable(GL_TEXTURE_2D);
      } /* reflectTexture() */

    public void reflectTransform(Transform tr)
      {
      int i;
      // A null transform pushes nothing, and renderObject3D_Primitive pops only for a non-null
      // transform, which keeps the matrix stack balanced.
      if (tr==null)
        return;
      Module1.glPushMatrix();
      // The calls are applied as translate, then each rotation, then scale, so a vertex is scaled
      // first, then rotated by the last-added rotation through to the first, then moved.
      Module1.glTranslatef(tr.m_fTranslateX,tr.m_fTranslateY,tr.m_fTranslateZ);
      // m_fRotate holds groups of four values (angle in degrees, then axis x, y, z), as
      // Transform.rotate appends them; for example, {90,0,0,1} turns 90 degrees about z.
      for (i=0; i<tr.m_fRotate.Length; i=i+4)
        {
        Module1.glRotatef(tr.m_fRotate[i],tr.m_fRotate[i+1],tr.m_fRotate[i+2],tr.m_fRotate[i+3]);
        }
      Module1.glScalef(tr.m_fScaleX,tr.m_fScaleY,tr.m_fScaleZ);
      }

    /// <summary>
    /// Draws the whole primitive from client-side arrays and returns 1, or returns 0 without
    /// drawing so the caller falls back to per-face immediate mode.
    /// </summary>
    public unsafe byte drawArrays(uint mode,Primitive pr)
      {
      // Blended primitives take the per-face path, which is where blending is set up.
      if (pr.m_iBlendMode != DrawableObject3D.BLEND_NORMAL)
        {
        return 0;
        }
      // Lit primitives use the arrays only when textured; untextured lit ones go to the per-face
      // path, which passes each face's colour as a material.
      if (pr.m_normal != null)
        {
        if (pr.m_texture == null)
          {
          return 0;
          }
        Module1.glEnableClientState(GL_NORMAL_ARRAY);
        // getNormalPtr expands the per-face normals to one per vertex and pins the float array for
        // GL to read during glDrawArrays.
        Module1.glNormalPointer(GL_FLOAT,0,pr.getNormalPtr());
        }
      Module1.glEnableClientState(GL_VERTEX_ARRAY);
      // Three ints per vertex, tightly packed.
      Module1.glVertexPointer(3,GL_INT,0,pr.getVertexPtr());
      if (pr.m_texture != null)
        {
        Module1.glEnableClientState(GL_TEXTURE_COORD_ARRAY);
        // Two floats per vertex.
        Module1.glTexCoordPointer(2,GL_FLOAT,0,pr.getTexCoordPtr());
        }
      else if (pr.m_color==null)
        {
        // Without colours the primitive is drawn white (0xFFFFFF); a single colour is used for
        // every face.
        m_glColor3f(16777215);
        }
      else if (pr.m_color.Length==1)
        {
        m_glColor3f(pr.m_color[0]);
        }
      else
        {
        Module1.glEnableClientState(GL_COLOR_ARRAY);
        // Per-face colours expanded to three floats per vertex by getColorPtr.
        Module1.glColorPointer(3,GL_FLOAT,0,pr.getColorPtr());
        }
      // The vertex count is faces times vertices per face; for example, 10 quads give 40 vertices.
      Module1.glDrawArrays(mode,0,pr.m_iCnt*pr.m_iPrimitiveType);
      // Each client state enabled above is disabled again, so later draws do not read these
      // arrays.
      Module1.glDisableClientState(GL_VERTEX_ARRAY);
      if (pr.m_normal != null)
        {
        Module1.glDisableClientState(GL_NORMAL_ARRAY);
        }
      if (pr.m_texture != null)
        {
        Module1.glDisableClientState(GL_TEXTURE_COORD_ARRAY);
        }
      else if (pr.m_color != null && pr.m_color.Length > 1)
        {
        Module1.glDisableClientState(GL_COLOR_ARRAY);
        }
      return 1;
      } /* drawArrays() */

    public void renderObject3D(DrawableObject3D obj,Transform transform)
      {
      int j;
      Group group = null;
      s_iMaterial=-1;
      // Object types other than primitive and group draw nothing.
      switch (obj.m_iType)
        {
        case Object3D.TYPE_PRIMITIVE:
          		renderObject3D_Primitive((Primitive)obj,transform);
          		break;
        case Object3D.TYPE_GROUP:
          		group=(Group)obj;
          		// Every member is drawn with the same transform; members must be DrawableObject3D
          		// or the cast throws.
          		for (j=0; j<group.getNumElements(); j++)
            			{
            			renderObject3D((DrawableObject3D)group.getElement(j),transform);
            			}
          		break;
        }
      } /* renderObject3D() */

    public void renderObject3D_Primitive(Primitive obj,Transform transform)
      {
      int i,j,k,n;
      // Pushes a matrix when transform is non-null; it is popped at the end of this method.
      reflectTransform(transform);
      reflectTexture(obj);
      // Lighting is on only for primitives with normals, and without a colour array their material
      // is white.
      if (obj.m_normal != null)
        {
        Module1.glEnable(GL_LIGHTING);
        if (obj.m_color==null)
          {
          m_glMaterialfv(16777215);
          }
        }
      else
        {
        // Unlit primitives start white; per-face colours below may replace this.
        m_glColor3f(16777215);
        }
      switch (obj.m_iPrimitiveType)
        {
        case 2:
          		for (i=0; i<obj.m_iCnt; i++)
            			{
            			n=0;
            			// A single colour (one-element array) stays at index 0; a per-face array
            			// is indexed by the face.
            			if (obj.m_color != null && obj.m_color.Length>1)
              				{
              				n=i;
              				}
            			// Without a colour array a line stays white.
            			if (obj.m_color != null)
              				{
              				m_glColor3f(obj.m_color[n]);
              				}
            			Module1.glBegin(GL_LINES);
            			for (j=0; j<2; j++)
              				{
              				m_glVertex3iv(obj.m_vertex, i*6+j*3);
              				}
            			Module1.glEnd();
            			}
          		break;
        case 3:
          		// Tries the array path first; it declines blended primitives and untextured lit
          		// ones.
          		if (drawArrays(GL_TRIANGLES,obj) != 0)
            			{
            			break;
            			}
          		for (i=0; i<obj.m_iCnt; i++)
            			{
            			k=0;
            			if (obj.m_color != null && obj.m_color.Length>1)
              				{
              				k=i;
              				}
            			if (obj.m_normal != null)
              				{
              				// Takes the face normal from the expanded array at i*9, which is the
              				// first of its three identical per-vertex copies.
              				m_glNormal3fv(obj.getNormalArray_f(), i*9);
              				if (obj.m_color != null)
                					{
                					m_glMaterialfv(obj.m_color[k]);
                					}
              				}
              			else if (obj.m_iBlendMode != DrawableObject3D.BLEND_NORMAL)
                				{
                				// Blended as the quads below are.
                				Module1.glEnable(GL_BLEND);
                				// Depth writes stay off while a blended face draws, so it does not
                				// hide faces behind it that are drawn later; they are restored
                				// after glEnd.
                				Module1.glDepthMask(0);
                				Module1.glBlendFunc(GL_SRC_ALPHA,GL_ONE_MINUS_SRC_ALPHA);
                				// Alpha comes from m_fTransparency, and a missing colour array
                				// defaults to white; BLEND_ALPHA and BLEND_ADD are drawn alike.
                				m_glColor4f(obj.m_color != null ? obj.m_color[k] : 16777215,obj.m_fTransparency);
                				}
              			else if (obj.m_color != null)
                				{
                				m_glColor3f(obj.m_color[k]);
                				}
            			Module1.glBegin(GL_TRIANGLES);
            			for (j=0; j<3; j++)
              				{
              				if (obj.m_texture != null)
                					{
                					// Two texture floats per vertex, so six per triangle.
                					Module1.glTexCoord2f(obj.m_texture[(i*6)+(j*2)+0],
                								  obj.m_texture[(i*6)+(j*2)+1]);
                					}
              				// Nine ints per triangle: three vertices of x, y, z.
              				m_glVertex3iv(obj.m_vertex, i*9+j*3);
              				}
            			Module1.glEnd();
            			// Blending is turned off after each face, so the next face sets it up
            			// again.
            			if (obj.m_iBlendMode != DrawableObject3D.BLEND_NORMAL)
              				{
              				Module1.glDepthMask(1);
              				Module1.glDisable(GL_BLEND);
              				}
            			}
          		break;
        case 4:
          		// Same scheme as for triangles, with four vertices per face.
          		if (drawArrays(GL_QUADS,obj) != 0)
            			{
            			break;
            			}
          		for (i=0; i<obj.m_iCnt; i++)
            			{
            			n=0;
            			if (obj.m_color != null && obj.m_color.Length>1)
              				{
              				n=i;
              				}
            			if (obj.m_normal != null)
              				{
              				// Twelve floats per quad in the expanded normal array, so face i
              				// starts at i*12.
              				m_glNormal3fv(obj.getNormalArray_f(), i*12);
              				if (obj.m_color != null)
                					{
                					m_glMaterialfv(obj.m_color[n]);
                					}
              				}
              			else if (obj.m_iBlendMode != DrawableObject3D.BLEND_NORMAL)
                				{
                				Module1.glEnable(GL_BLEND);
                				Module1.glDepthMask(0);
                				Module1.glBlendFunc(GL_SRC_ALPHA,GL_ONE_MINUS_SRC_ALPHA);
                				m_glColor4f(obj.m_color != null ? obj.m_color[n] : 16777215,obj.m_fTransparency);
                				}
              			else if (obj.m_color != null)
                				{
                				m_glColor3f(obj.m_color[n]);
                				}
              			else
                				{
                				m_glColor3f(16777215); /* white */
                				}
            			Module1.glBegin(GL_QUADS);
            			for (j=0; j<4; j++)
              				{
              				if (obj.m_texture != null)
                					{
                					// Eight texture floats per quad.
                					Module1.glTexCoord2f(obj.m_texture[(i*8)+(j*2)+0],
                								  obj.m_texture[(i*8)+(j*2)+1]);
                					}
              				m_glVertex3iv(obj.m_vertex, i*12+j*3);
              				}
            			Module1.glEnd();
            			if (obj.m_iBlendMode != DrawableObject3D.BLEND_NORMAL)
              				{
              				Module1.glDepthMask(1);
              				Module1.glDisable(GL_BLEND);
              				}
            			}
          		break;
        } /* switch */
      // Undoes the lighting and texture state that this primitive turned on.
      if (obj.m_normal != null)
        {
        Module1.glDisable(GL_LIGHTING);
        }
      if (obj.m_texture != null)
        {
        Module1.glDisable(GL_TEXTURE_2D);
        Module1.glBindTexture(GL_TEXTURE_2D,0);
        Module1.glDisable(GL_ALPHA_TEST);
        }
      if (transform != null)
        {
         // Matches the glPushMatrix made in reflectTransform.
         Module1.glPopMatrix();
        }
      } /* renderObject3D_Primitive() */

    public void setParallelView(int width,int height)
      {
      m_iSY=height;
      m_iSX=width;
      Module1.glMatrixMode(GL_PROJECTION);
      Module1.glLoadIdentity();
      // Centres the view on the origin using integer halves; for example, 240 by 320 gives x from
      // -120 to 120 and y from -160 to 160, with depth 0 to 32767.
      Module1.glOrtho(-width/2,width/2,-height/2,height/2,0,32767);
      Module1.glMatrixMode(GL_MODELVIEW);
      // Leaves the modelview matrix current and set to identity, so a later lookAt or transform
      // starts from the origin.
      Module1.glLoadIdentity();
      } /* setParallelView() */

    public void setPerspectiveView(float zNear,float zFar,int width,int height)
      {
      m_iSY=height;
      m_iSX=width;
      Module1.glMatrixMode(GL_PROJECTION);
      Module1.glLoadIdentity();
      // Uses a vertical field of 30 degrees; the aspect ratio is computed in float, so 240 by 320
      // gives 0.75 rather than 0.
      Module1.gluPerspective(30,(float)width/height,zNear,zFar);
      Module1.glMatrixMode(GL_MODELVIEW);
      Module1.glLoadIdentity();
      } /* setPerspectiveView() */

    public void setTransform(Transform t)
      {
      }
  }
