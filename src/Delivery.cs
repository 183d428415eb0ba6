using System;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Klasa reprezentuje typy informacji i opłat dostawy
	/// </summary>
	public class Delivery
	{
		#region Properties
		/// <summary>
		/// Dodatkową informacja kupującego
		/// </summary>
		public string additionalInfo { get; set; }

		/// <summary>
		/// Czas kompletacji i wysyłki
		/// </summary>
		public string handlingTime { get; set; }


		/// <summary>
		/// Planowana data wysyłki.
		/// W formacie ISO- 8601. Przykładowy preferowany format RR-MM-DDTHH:mm
		/// </summary>
		public DateTime? shipmentDate { get; set; }

		/// <summary>
		/// Cennik dostawy
		/// </summary>
		public ShippingRates shippingRates { get; set; }

		#endregion

		/// <summary>
		/// Only shippingRates is filled in, and an existing one is kept. ShipmentDate and the text
		/// fields keep whatever they held.
		/// </summary>
		public void InicjujNulle()
		{
			if (shippingRates == null)
			{
				shippingRates = new ShippingRates();
			}
		}

		/// <summary>
		/// Every field starts null, including the nullable shipmentDate.
		/// </summary>
		public Delivery()
		{
		}
	}
}
