using Xunit;

[Collection("game")]
public class PeopleTests
  {
    [Fact]
    public void PoolsReuseTheLowestFreeSlotAndStopAtTheirCap()
      {
      Sub.m_swa = new short[] { 64, 64, 0, 0, 0, 0, 100 };
      Route.resize(0);
      Transfer.resize(0);
      Destination.resize(0);
      Route.m_max = Transfer.m_max = Destination.m_max = 3;
      int a = Route.add(1, 1, 1, 5), b = Route.add(1, 5, 4, 5), c = Route.add(0, 0, 0, 1);
      Assert.Equal(-1, Route.add(0, 0, 0, 2));
      // A walk leg takes R units, stores cells, and refuses a dead Route.
      int w = Transfer.add(0, 100, 100, 400, 500, new[] { a, b, -1 });
      Assert.Equal(new short[] { 1, 1, 4, 5 }, new[] { Transfer.m_swaP[w * 4], Transfer.m_swaP[w * 4 + 1], Transfer.m_swaP[w * 4 + 2], Transfer.m_swaP[w * 4 + 3] });
      Route.remove(c);
      Assert.Equal(-1, Transfer.add(2, 0, 0, 0, 1, c, -2));
      int tr = Transfer.add(6, 1, 1, 9, 9, new[] { 0, 3 });
      Assert.Equal(c, Route.add(0, 0, 0, 3));
      int d0 = Destination.add(1, 1, 4, 5, new[] { w, -1, -1, -1, -1, -1, -1, -1 });
      Destination.add(1, 1, 9, 9, new[] { w, tr, w });
      Destination.add(1, 1, 9, 9, new[] { tr });
      Assert.Equal(-2, Destination.add(1, 1, 9, 9, new[] { tr }));
      Assert.Equal(0, Destination.isTrain(d0));
      Assert.Equal(1, Destination.isTrain(1));
      // Deleting a trip frees its legs and their Routes; a second removal is a no-op.
      Destination.del(d0);
      Destination.removeTransfer(w);
      Assert.Equal(-1, Destination.getBI(d0, 0));
      Assert.Equal(w, Transfer.add(3, 0, 0, 0, 0, new int[0]));
      Assert.Equal(a, Route.add(2, 2, 2, 2));
      Assert.Equal(b, Route.add(2, 2, 2, 2));
      Route.m_max = Transfer.m_max = Destination.m_max = 32768;
      }
  }
