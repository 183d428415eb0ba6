using System;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje obecny URL miniatury ofert
	/// </summary>
	public class PrimaryImage
	{
		#region Properties
		/// <summary>
		/// The url may be null when the offer has no thumbnail.
		/// </summary>
		public string url { get; set; }
		#endregion
	}

	/// <summary>
	/// Typ reprezentuje obecną cenę oferty.
	/// </summary>
	public class CurrentPrice
	{
		#region Properties
		/// <summary>
		/// Obecna cena oferty.
		/// </summary>
		public string amount { get; set; }

		/// <summary>
		/// Waluta ceny, obecnie obsługiwane są PLN oraz EUR.
		/// </summary>
		public string currency { get; set; }

		#endregion
	}
	/// <summary>
	/// Typ reprezentuje informacje o sprzedaży
	/// </summary>
	public class SaleInfo
	{
		#region Properties
		/// <summary>
		/// Obecna cena.
		/// </summary>
		public CurrentPrice currentPrice { get; set; }

		/// <summary>
		/// Liczba uczestników licytacji (dotyczy formatu AUCTION).
		/// </summary>
		public int? biddersCount { get; set; }
		#endregion
		/// <summary>
		/// Only currentPrice is created. BiddersCount stays null unless the offer reports it.
		/// </summary>
		public void InicjujNulle()
		{
			if (currentPrice == null)
			{
				currentPrice = new CurrentPrice();
			}
		}
	}
	/// <summary>
	/// Typ reprezentuje ilość produktów w ofercie
	/// </summary>
	public class OfferStock
	{
		#region Properties
		/// <summary>
		/// Ilość dostępnych egzemplarzy.
		/// </summary>
		public int? available { get; set; }

		/// <summary>
		/// Ilość sprzedanych egzemplarzy.
		/// </summary>
		public int? sold { get; set; }
		#endregion
	}

	/// <summary>
	/// Typ reprezentuje statyski oferty.
	/// </summary>
	public class Stats
	{
		#region Properties
		/// <summary>
		/// Liczba klientów śledzących ofertę.
		/// </summary>
		public int? watchersCount { get; set; }

		/// <summary>
		/// Liczba odwiedzin ofert
		/// </summary>
		public int? visitsCount { get; set; }
		#endregion
	}

	/// <summary>
	/// Typ reprezentuje informację o sposobie publikacji danej oferty.
	/// </summary>
	public class OfferPublication
	{
		#region Properties
		/// <summary>
		/// Status.
		/// </summary>
		public string status { get; set; }
		/// <summary>
		/// Planowana data rozpoczęcia
		/// </summary>
		public DateTime? startingAt { get; set; }

		/// <summary>
		/// Faktyczna data rozpoczęcia.
		/// </summary>
		public DateTime? startedAt { get; set; }

		/// <summary>
		/// Planowana data zakończenia.
		/// </summary>
		public DateTime? endingAt { get; set; }

		/// <summary>
		/// Faktyczna data zakończenia.
		/// </summary>
		public DateTime? endedAt { get; set; }
		#endregion

	}

	/// <summary>
	/// This is one entry of Oferta.offers. Stock uses OfferStock, which has available and sold, not
	/// the Stock type used by Aukcja.
	/// </summary>
	public class Offer
	{
		#region Properties
		public string id { get; set; }
		public string name { get; set; }
		public Category category { get; set; }
		public PrimaryImage primaryImage { get; set; }
		public SellingMode sellingMode { get; set; }
		public SaleInfo saleInfo { get; set; }
		public OfferStock stock { get; set; }
		public Stats stats { get; set; }
		public OfferPublication publication { get; set; }
		public AfterSalesServices afterSalesServices { get; set; }
		public AdditionalServices additionalServices { get; set; }
		public External external { get; set; }
		#endregion

		/// <summary>
		/// Fills every missing nested object except id and name, and keeps existing ones. Nested
		/// types that have their own InicjujNulle get it called on both branches.
		/// </summary>
		public void InicjujNulle()
		{
			if (primaryImage == null)
			{
				primaryImage = new PrimaryImage();
			}

			if (stats == null)
			{
				stats = new Stats();
			}

			// Calling InicjujNulle on both paths guarantees saleInfo.currentPrice is non-null
			// afterwards.
			if (saleInfo == null)
			{
				saleInfo = new SaleInfo();
				saleInfo.InicjujNulle();
			}
			else
			{
				saleInfo.InicjujNulle();
			}

			if (additionalServices == null)
			{
				additionalServices = new AdditionalServices();
			}

			if (afterSalesServices == null)
			{
				afterSalesServices = new AfterSalesServices();
				afterSalesServices.InicjujNulle();
			}
			else
			{
				afterSalesServices.InicjujNulle();
			}

			if (category == null)
			{
				category = new Category();
			}

			// This must run before the length check below, which reads external.id.
			if (external == null)
			{
				external = new External();
			}

			// An id longer than 200 characters is cleared rather than shortened. For example, a
			// 201-character id becomes an empty string, while a 200-character id is kept.
			if(external != null && string.IsNullOrEmpty(external.id) == false)
			{
				if (external.id.Length > 200)
				{
					external.id = "";
				}
			}

			if (publication == null)
			{
				publication = new OfferPublication();
			}

			// Afterwards, sellingMode.minimalPrice, price and startingPrice are all non-null.
			if (sellingMode == null)
			{
				sellingMode = new SellingMode();
				sellingMode.InicjujNulle();
			}
			else
			{
				sellingMode.InicjujNulle();
			}

			// The empty OfferStock has null available and sold counts, not zero.
			if (stock == null)
			{
				stock = new OfferStock();
			}
		}
	}
}
