/*
 * Checks how photo items are removed from an offer description built from three sections: an image
 * with FID 16 alone, a text item next to an image with FID 17, and an image with FID 18 alone.
 * Removing every photo leaves only the text item. Removing FIDs 16 and 17 also drops the first
 * section once it has no items left. An emptied section list counts as an empty description.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty.Testy
{
    public class OpisTesty
    {
        private static Description Opis()
        {
            return new Description
            {
                sections = new List<Section>
                {
                    new Section { items = new List<Item2> { new Item2 { type = "IMAGE", url = "PHOTO_FID_16" } } },
                    new Section { items = new List<Item2> { new Item2 { type = "TEXT", content = "<p>opis</p>" }, new Item2 { type = "IMAGE", url = "PHOTO_FID_17" } } },
                    new Section { items = new List<Item2> { new Item2 { type = "IMAGE", url = "PHOTO_FID_18" } } }
                }
            };
        }

        [Fact]
        public void UsunZdjeciaWszystkieIWybraneZPustymiSekcjami()
        {
            Description wszystkie = Opis();
            wszystkie.UsunZjdecia();
            // Only the item types are flattened and compared here, so sections left without items
            // after removing every photo do not affect this check.
            Assert.Equal(new[] { "TEXT" }, wszystkie.sections.SelectMany(s => s.items).Select(i => i.type));

            Description wybrane = Opis();
            wybrane.UsunZjdecia(new List<int> { 16, 17 });
            // The first section held only photo 16, so it disappears and the count falls from 3 to
            // 2.
            Assert.Equal(2, wybrane.sections.Count);
            // Text items have no url, so "url ?? type" yields "TEXT" for the text item and the url
            // for the remaining photo.
            Assert.Equal(new[] { "TEXT", "PHOTO_FID_18" }, wybrane.sections.SelectMany(s => s.items).Select(i => i.url ?? i.type));

            Assert.False(wybrane.CzyOpisPusty());
            wybrane.sections.Clear();
            Assert.True(wybrane.CzyOpisPusty());
        }
    }
}
