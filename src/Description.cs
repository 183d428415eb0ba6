/*
 * Holds an offer description as sections of typed items. It tests whether the description is empty
 * and strips image items, either all of them or only those chosen by number. Any section left with
 * no items is then dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje opis aukcji
	/// </summary>
	public class Description
	{
		#region Properties
		public List<Section> sections { get; set; }

		#endregion

		public bool CzyOpisPusty()
		{
			if (sections == null || sections.Count == 0)
			{
				return true;
			}


			return false;
		}

		/// <summary>
		/// Removes every IMAGE item. A section that had no items before the call is also removed.
		/// </summary>
		public void UsunZjdecia()
		{
			if (sections != null && sections.Count > 0)
			{
				// Items and sections are first collected and then removed, because changing a list
				// inside its own foreach throws InvalidOperationException.
				var listaSekcjiDoUsuniecia = new List<Section>();

				foreach (Section sekcja in sections)
				{
					var zdjeciaDoUsunieci = new List<Item2>();

					foreach (Item2 item in sekcja.items)
					{
						if (item.type == "IMAGE")
							zdjeciaDoUsunieci.Add(item);
					}

					foreach (Item2 itemDoUsuniecia in zdjeciaDoUsunieci)
					{
						sekcja.items.Remove(itemDoUsuniecia);
					}

					if (sekcja.items.Count == 0)
						listaSekcjiDoUsuniecia.Add(sekcja);
				}

				foreach (Section sekcjaDoUsuniecia in listaSekcjiDoUsuniecia)
				{
					sections.Remove(sekcjaDoUsuniecia);
				}
			}
		}

		/// <summary>
		/// Numbers become exact url keys, so [3, 7] gives "PHOTO_FID_3" and "PHOTO_FID_7". Image
		/// items with any other url stay in place.
		/// </summary>
		public void UsunZjdecia(List<int> doUsuniecia)
		{
			var doUsunieciaGUID = new List<string>();
			foreach (var item in doUsuniecia)
			{
				doUsunieciaGUID.Add("PHOTO_FID_" + item.ToString());
			}

			if (sections != null && sections.Count > 0)
			{
				var listaSekcjiDoUsuniecia = new List<Section>();

				foreach (Section sekcja in sections)
				{
					var zdjeciaDoUsunieci = new List<Item2>();

					foreach (Item2 item in sekcja.items)
					{
						if (item.type == "IMAGE" && doUsunieciaGUID.Contains(item.url))
							zdjeciaDoUsunieci.Add(item);
					}

					foreach (Item2 itemDoUsuniecia in zdjeciaDoUsunieci)
					{
						sekcja.items.Remove(itemDoUsuniecia);
					}

					if (sekcja.items.Count == 0)
						listaSekcjiDoUsuniecia.Add(sekcja);
				}

				foreach (Section sekcjaDoUsuniecia in listaSekcjiDoUsuniecia)
				{
					sections.Remove(sekcjaDoUsuniecia);
				}
			}
		}
	}
}
