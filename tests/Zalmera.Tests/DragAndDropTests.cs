using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class DragAndDropTests : SceneTest
	{
		[Fact]
		public void ItemDraggedOntoMatchingSlotIsParentedThere()
		{
			Managers();
			var slot = Slot("Tire slot", new Vector3(3, 0, 0), TagName.TireSlot);
			var tire = Item("Tire", new Vector3(-3, 0, 0));
			tire.targetContainers.Add(slot);
			PickController received = null;
			Container accepted = null;
			slot.OnReceivedObject += pc => received = pc;
			tire.OnWasAccepted += con => accepted = con;
			Wake(slot); Wake(tire);
			Host.Step();

			DragAndDrop(new Vector3(-3, 0, 0), new Vector3(3, 0.2f, 0));

			Assert.Same(slot.transform, tire.transform.parent);
			Assert.Same(tire, received);
			Assert.Same(slot, accepted);
		}
	}
}
