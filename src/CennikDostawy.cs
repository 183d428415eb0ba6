using System;
using System.Collections.Generic;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Klasa tworzy nowy cennik dostawy
	/// </summary>
	public class CennikDostawy
	{
		/// <summary>
		/// Id cennika dostawy. Gdy null, pole nie jest serializowane.
		/// </summary>
		public string id;

		/// <summary>
		/// Nazwa cennika dostawy
		/// </summary>
		public string name;
		/// <summary>
		/// The constructors always create this list, so DodajMetodeDostawy can append without a
		/// null check.
		/// </summary>
		public List<MetodaDostawy> rates;

		/// <summary>
		/// Serializers that follow the ShouldSerialize naming convention skip id while it is null,
		/// so a new price list is sent without an id.
		/// </summary>
		public bool ShouldSerializeid()
		{
			return id != null;
		}

		/// <summary>
		/// A null or empty name is replaced with the default name. The list starts with no methods,
		/// and the id is null, so it is left out when serialized.
		/// </summary>
		public CennikDostawy(string nazwa)
		{
			// Tworzy nowy cennik wraz z podaną nazwą, lub domyślną nazwą, nie dodaje od razu metody dostawy

			if (String.IsNullOrEmpty(nazwa))
			{
				nazwa = "Nowy cennik dostawy";
			}

			this.name = nazwa;
			this.rates = new List<MetodaDostawy>();
			this.id = null;
		}

		/// <summary>
		/// The name falls back to the default as in the other constructor. The id is stored as
		/// given, so a null id is still left out.
		/// </summary>
		public CennikDostawy(string nazwa, string id)
		{
			// Tworzy nowy cennik wraz z podaną nazwą, lub domyślną nazwą, nie dodaje od razu metody dostawy

			if (String.IsNullOrEmpty(nazwa))
			{
				nazwa = "Nowy cennik dostawy";
			}

			this.name = nazwa;
			this.rates = new List<MetodaDostawy>();
			this.id = id;
		}

		/// <summary>
		/// Dodaje metode dostawy do cennika, istnieje możliwość użycia shippingRates dlatego w deliver należy to zaznaczyć parametrem id
		/// </summary>
		/// <param name="id">Id metody dostawy, oraz to jakiego cennika używamy</param>
		/// <param name="max"> ilość produktów pakowanych razem</param>
		/// <param name="firstAmount">cena za pierwszy produkt</param>
		/// <param name="nextAmount">cena za kolejny produkt</param>
		public void DodajMetodeDostawy(string id, int max, string firstAmount, string nextAmount, string currency)
		{
			// The MetodaDostawy constructor creates every nested object, so the assignments below
			// cannot hit a null.
			var metoda = new MetodaDostawy();

			metoda.deliveryMethod.id = id;
			metoda.maxQuantityPerPackage = max;
			metoda.firstItemRate.amount = firstAmount;
			// Both rates share one currency. The amounts are stored as given, without parsing or
			// range checks.
			metoda.firstItemRate.currency = currency;
			metoda.nextItemRate.amount = nextAmount;
			metoda.nextItemRate.currency = currency;
			// This overload takes no shipping time, so the object created by the constructor is
			// dropped and the field is left null.
			metoda.shippingTime = null;

			this.rates.Add(metoda);
		}

		/// <summary>
		/// Dodaje metode dostawy do cennika, istnieje możliwość użycia shippingRates dlatego w deliver należy to zaznaczyć parametrem id
		/// </summary>
		/// <param name="id">Id metody dostawy, oraz to jakiego cennika używamy</param>
		/// <param name="max"> ilość produktów pakowanych razem</param>
		/// <param name="firstAmount">cena za pierwszy produkt</param>
		/// <param name="nextAmount">cena za kolejny produkt</param>
		public void DodajMetodeDostawy(string id, int max, string firstAmount, string nextAmount, string currency, string from, string to)
		{
			var metoda = new MetodaDostawy();

			metoda.deliveryMethod.id = id;
			metoda.maxQuantityPerPackage = max;
			metoda.firstItemRate.amount = firstAmount;
			metoda.firstItemRate.currency = currency;
			metoda.nextItemRate.amount = nextAmount;
			metoda.nextItemRate.currency = currency;
			// Relies on the ShippingTime created by the constructor. From and to are stored as
			// given, and nothing checks their order.
			metoda.shippingTime.from = from;
			metoda.shippingTime.to = to;

			this.rates.Add(metoda);
		}

		/// <summary>
		/// Klasa zwraca pojedynczą metodę dostawy wraz z cenami
		/// Poniższe jsony to dane których potrzebne są, dostawy, tutaj przykład
		/// https://api.allegro.pl/sale/shipping-rates
		/// </summary>
		public class MetodaDostawy
		{
			public DeliveryMethod deliveryMethod;
			public int maxQuantityPerPackage;
			public ItemRate firstItemRate;
			public ItemRate nextItemRate;
			public ShippingTime shippingTime;

			/// <summary>
			/// Tworzy samą metodę dostawy bez cennika
			/// </summary>
			public MetodaDostawy()
			{
				// Every nested object is created up front, so a new method has non-null members
				// with null values inside.
				this.deliveryMethod = new DeliveryMethod();
				this.firstItemRate = new ItemRate();
				this.nextItemRate = new ItemRate();
				this.shippingTime = new ShippingTime();
			}

			#region klasy zagłębienia

			public class DeliveryMethod
			{
				public string id;
			}

			public class ItemRate
			{
				public string amount;
				public string currency;
			}

			public class ShippingTime
			{
				public string from;
				public string to;
			}

			#endregion
		}
	}
}
