/// <summary>
/// Texture object whose inherited GL name and size Primitive.setTexture copies.
/// </summary>
internal class Texture : Object3D
  {
    public Texture()
      {
      } /* constructor */
  }
