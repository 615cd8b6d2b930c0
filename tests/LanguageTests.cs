/*
 * Checks library helpers against fixed inputs: TU3DGroup merging placed meshes, the TUJLib array
 * and number helpers, and FastMath at right angles.
 */
using Xunit;

public class LanguageTests
  {
    [Fact]
    public void TU3DGroupMergesPlacedMeshesIntoOneGroup()
      {
      // Two coloured quads: one with normals (p list) through the TU3D colour constructor.
      TU3D a = new TU3D(new int[] { 4, 0, 0, 0, 10, 0, 0, 10, 10, 0, 0, 10, 0 }, new int[] { 0xff0000 });
      TU3DGroup g = new TU3DGroup(0, 0, 0);
      g.addElement(a, 1, 0, 0, 0, 0);
      g.addElement(a, 1, 5, 100, 200, 0);
      Group gr = g.getGroup();
      Assert.Equal(1, gr.getNumElements());
      Primitive p = (Primitive)gr.getElement(0);
      // Two placements of the one-quad mesh become a single primitive that holds two quads, and
      // each quad keeps the mesh's colour.
      Assert.Equal(2, p.size());
      Assert.Equal(new[] { 0xff0000, 0xff0000 }, p.getColorArray());
      // The mesh's own group holds one primitive for its one quad.
      Assert.Equal(1, ((Primitive)a.getGroup(1).getElement(0)).size());
      }

    [Fact]
    public void TUJLibArrayHelpersNeverAliasTheirInputs()
      {
      int[] b = { 1, 2 };
      // arrayadd with a null first array must still return a new array, so writing to r leaves b
      // unchanged.
      int[] r = TUJLib.arrayadd(null, b);
      r[0] = 9;
      Assert.Equal(1, b[0]);
      Assert.Equal(new[] { 1, 2, 3, 4 }, TUJLib.eraseRepeatN(new[] { 1, 2, 3, 4, 1, 2 }, 2));
      Assert.Equal(0, TUJLib.searchIndex2(new[] { 5, 6, 7, 8 }, 5, 6) );
      Assert.Equal(-2, TUJLib.searchIndex2(new[] { 5, 6 }, 7, 8));
      Assert.Equal(1, TUJLib.getGCD(0, 0));
      Assert.Equal(45f, TUJLib.diffAngle90f(10, 235));
      }

    [Fact]
    public void FastMathIsExactAtRightAngles()
      {
      // A sign of 0 shows that the result is exactly zero and not a tiny rounding remainder.
      Assert.Equal(0, TUJLib.getSign(FastMath.sin(180)));
      Assert.Equal(-1, TUJLib.getSign(FastMath.cos(180)));
      Assert.Equal(0, TUJLib.getSign(FastMath.cos(-90)));
      }
  }
