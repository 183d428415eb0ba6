/*
 * Holds one auction offer as a tree of nested objects. InicjujNulle replaces null nested members
 * with empty instances, so callers can set deep fields without null checks. It also calls
 * InicjujNulle on afterSalesServices, delivery and sellingMode, which fill their own children in
 * turn. The description, images, parameters and validation members are never filled by it and can
 * stay null.
 */
using System;
using System.Collections.Generic;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentujący ofertę aukcyjną w systemie.
	/// </summary>
	public class Aukcja
	{
		#region Properties
		public AdditionalServices additionalServices { get; set; }

		public AfterSalesServices afterSalesServices { get; set; }

		public Category category { get; set; }

		public CompatibilityList compatibilityList { get; set; }

		public Contact contact { get; set; }

		public DateTime createdAt { get; set; }

		public Delivery delivery { get; set; }

		public Description description { get; set; }

		/// <summary>
		/// Kod EAN
		/// </summary>
		public string ean { get; set; }

		public External external { get; set; }

		public string id { get; set; }

		/// <summary>
		/// Lista max 16 obrazków.
		/// </summary>
		public List<Image> images { get; set; }

		public Location location { get; set; }

		public string name { get; set; }

		public List<Parameter> parameters { get; set; }

		public Payments payments { get; set; }

		public Promotion promotion { get; set; }

		public Publication publication { get; set; }

		public SellingMode sellingMode { get; set; }

		public SizeTable sizeTable { get; set; }

		public Stock stock { get; set; }

		public DateTime updatedAt { get; set; }

		public Validation validation { get; set; }
		#endregion

		/// <summary>
		/// Only null members are replaced, and existing objects are kept. A second call changes
		/// nothing further.
		/// </summary>
		public void InicjujNulle()
		{
			if (additionalServices == null)
			{
				additionalServices = new AdditionalServices();
			}

			// Both branches call InicjujNulle, so a new or an existing AfterSalesServices ends up
			// with non-null impliedWarranty, returnPolicy and warranty.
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

			if (compatibilityList == null)
			{
				compatibilityList = new CompatibilityList();
			}

			if (contact == null)
			{
				contact = new Contact();
			}

			// Both branches also fill delivery.shippingRates, whether delivery was null or came in
			// with a null rate.
			if (delivery == null)
			{
				delivery = new Delivery();
				delivery.InicjujNulle();
			}
			else
			{
				delivery.InicjujNulle();
			}

			if (external == null)
			{
				external = new External();
			}

			if (location == null)
			{
				location = new Location();
			}


			if (payments == null)
			{
				payments = new Payments();
			}

			if (promotion == null)
			{
				promotion = new Promotion();
			}

			if (publication == null)
			{
				publication = new Publication();
			}

			// Both branches fill minimalPrice, price and startingPrice, so price amounts can be
			// assigned directly afterwards.
			if (sellingMode == null)
			{
				sellingMode = new SellingMode();
				sellingMode.InicjujNulle();
			}
			else
			{
				sellingMode.InicjujNulle();
			}

			if(sizeTable == null)
			{
				sizeTable = new SizeTable();
			}

			if (stock == null)
			{
				stock = new Stock();
			}
		}
	}
}
