/*
 * Checks that a Save keeps its four dictionaries through both serializer pairs in Utilities and
 * Utils, and pins the outputs of the list, split and remap helpers.
 */
using System.Collections.Generic;
using Xunit;
using Zalmera;

namespace Zalmera.Tests
{
	public class SaveTests
	{
		[Fact]
		public void SaveRoundTripsThroughBothSerializers()
		{
			var save = new Save();
			save.intDictionary["coins"] = 7;
			save.floatDictionary["floatKey"] = 0.5f;
			save.stringDictionary["lastCar"] = "red pickup";
			save.boolDictionary["boolKey"] = true;

			// Both round trips feed the same asserts, so losing any dictionary in either
			// serializer fails the test.
			foreach (var back in new[] {
				Utilities.DeserializeObject<Save>(Utilities.SerializeObject(save)),
				Utils.Deserialize<Save>(Utils.Serialize(save)) }) {
				Assert.Equal(7, back.intDictionary["coins"]);
				// intKey and stringKey are never set here, so their 0 and "empty" must already be
				// in the Save as constructed.
				Assert.Equal(0, back.intDictionary["intKey"]);
				Assert.Equal(0.5f, back.floatDictionary["floatKey"]);
				Assert.Equal("red pickup", back.stringDictionary["lastCar"]);
				Assert.Equal("empty", back.stringDictionary["stringKey"]);
				Assert.True(back.boolDictionary["boolKey"]);
			}
		}

		[Fact]
		public void ConversionsGiveTheValuesTheirCommentsState()
		{
			Assert.Equal("1|2|", Utils.ConvertIntListToString(new List<int> { 1, 2 }));
			Assert.Equal(new List<int> { 1, 2 }, Utils.ConvertStringToIntList("1|2|"));
			Assert.Null(Utils.Deserialize<Save>("  "));

			Assert.Equal(new[] { "a", "", "b" }, Utilities.SplitStringComma("a,,b"));
			Assert.Equal(new List<string> { "a", "", "b" }, Utilities.SplitStringToList("a,,b"));

			// 5 lies halfway from 0 to 10, so it maps halfway from 100 to 200: 100 + 0.5 × 100 =
			// 150.
			Assert.Equal(150f, Utilities.RemapInterval(5, 0, 10, 100, 200));
		}
	}
}
