namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// The amount is a string, so nothing here compares it with the base price.
	/// </summary>
	public class MinimalPrice
	{
		#region Properties
		/// <summary>
		/// Najniższa teoretyczna cena przy której możliwe jest zakończenie aukcji - nie może być wyższa niż cena bazowa.
		/// </summary>
		public string amount { get; set; }

		/// <summary>
		/// Waluta ceny, obecnie obsługiwane są PLN oraz EUR.
		/// </summary>
		public string currency { get; set; }

		#endregion

	}

	/// <summary>
	/// Cena (cena bazowa).
	/// </summary>
	public class Price
	{
		#region Properties
		/// <summary>
		/// Cena w przypadku wystawiania aukcji lub cena Kup Teraz w przypadku wystawiania ogłoszenia.
		///Jeżeli cena i cena minimalna nie są ustawiane to należy za ich wartość przyjąć cenę podaną w polu price.
		/// </summary>
		public string amount { get; set; }

		/// <summary>
		/// Waluta ceny, obecnie obsługiwane są PLN oraz EUR.
		/// </summary>
		public string currency { get; set; }

		#endregion

	}

	/// <summary>
	/// Same shape as Price. Both fields start null.
	/// </summary>
	public class StartingPrice
	{
		#region Properties
		public string amount { get; set; }
		public string currency { get; set; }
		#endregion
	}

	/// <summary>
	/// Typ reprezentuje sposób sprzedaży
	/// </summary>
	public class SellingMode
	{
		#region Properties
		/// <summary>
		/// Wartości: 'AUCTION', 'ADVERTISEMENT'.
		/// </summary>
		public string format { get; set; }

		public MinimalPrice minimalPrice { get; set; }

		public Price price { get; set; }

		public StartingPrice startingPrice { get; set; }
		#endregion

		/// <summary>
		/// Creates only the missing price objects, with null amounts and currencies. The format is
		/// left as it was. Repeated calls keep existing prices.
		/// </summary>
		public void InicjujNulle()
		{

			if (minimalPrice == null)
			{
				minimalPrice = new MinimalPrice();
			}

			if (price == null)
			{
				price = new Price();
			}

			if (startingPrice == null)
			{
				startingPrice = new StartingPrice();
			}
		}
	}
}
