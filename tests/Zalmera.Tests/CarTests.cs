using System.Linq;
using UnityEngine;
using Xunit;

namespace Zalmera.Tests
{
	public class CarTests : SceneTest
	{
		[Fact]
		public void CalledCarDrivenIntoGarageSlotSnapsThereWithItsDefects()
		{
			Managers(Clip("start engine"));
			var cm = CarManagerWithSlots();
			var rooms = Rooms(Scene.Type.Road, Scene.Type.Garage);
			var road = Road();
			var garageDoor = Toggle("GarageDoor", new Vector3(6, 7, 0));
			var garageSocket = Slot("GarageCarSocket", new Vector3(100, -1, 0), TagName.CarSlot);
			var slot = CarSlotOnRoad("GarageSlot", new Vector3(6, 4, 0), Scene.Type.Garage, garageDoor, road, garageSocket);
			var p = Car("Car", new Vector3(-30, -2.5f, 0), road, cm.carParent);
			p.car.theBrokenCar = true;
			var caller = Item("CarCaller", new Vector3(-6, 3, 0));
			caller.disableMove = true;
			caller.gameObject.AddComponent<PolygonCollider2D>().SetPath(0, new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) });
			var carCaller = caller.gameObject.AddComponent<CarCaller>();
			carCaller.carSlots = cm.leftCarSlot.GetComponentInParent<CarSlots>();
			carCaller.redLightButton = caller.GetComponent<SpriteRenderer>();
			carCaller.clickSound = carCaller.carBeepSound = carCaller.commingSound = carCaller.sendingSound = Clip("click");
			carCaller.colors.Add(Color.red);
			carCaller.carPosOnRoad = new Vector2(-3, -2.5f);
			Wake(garageDoor); Wake(garageSocket); Wake(slot); Wake(p.car); Wake(caller);
			Host.Step();

			Tap(new Vector3(-6, 3, 0));
			Host.Seconds(3.5f);
			Assert.InRange(p.car.transform.position.x, -3.5f, -3);
			var shown = p.car.Defects.Where(d => d.activeSelf).ToList();
			Assert.NotEmpty(shown);

			DriveCar(p.car, new Vector3(6, 3.8f, 0));
			Host.Seconds(0.5f);
			Assert.Same(slot.transform.GetChild(0), p.car.transform.parent);

			rooms.GoToScene(Scene.Type.Garage, 0.5f);
			Assert.Same(garageSocket.transform, p.car.transform.parent);
			Assert.Equal(shown, p.car.Defects.Where(d => d.activeInHierarchy));
		}
	}
}
