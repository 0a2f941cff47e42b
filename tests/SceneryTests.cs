/*
 * Checks that a tree's three sprite parts draw in order: the first has an order between 5000 and
 * 5999, and each next part is one higher.
 */
using UnityEngine;
using Xunit;

public class SceneryTests
{
	[Fact]
	public void TreePartsKeepTheirDrawingOrder()
	{
		using(Play play = new Play())
		{
			SpriteRenderer[] parts = Play.Find("Tree").GetComponentsInChildren<SpriteRenderer>();
			int offset = parts[0].sortingOrder;
			Assert.InRange(offset, 5000, 5999);
			Assert.Equal(offset + 1, parts[1].sortingOrder);
			Assert.Equal(offset + 2, parts[2].sortingOrder);
		}
	}
}
