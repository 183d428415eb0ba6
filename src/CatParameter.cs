using System;
using System.Collections.Generic;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje JSON danego parametru dictionary (specyficznego), range oraz dodatkowe informacje ograniczające wartości dla innych typów
	/// </summary>
	public class Restrictions
	{
		#region Properties
		/// <summary>
		/// Minmalna wartość.
		/// </summary>
		public int? min { get; set; }

		/// <summary>
		/// Maksymalna wartość.
		/// </summary>
		public int? max { get; set; }

		/// <summary>
		/// Zmienna-zakresowa wartość.
		/// </summary>
		public Boolean? range { get; set; }

		/// <summary>
		/// Przecinek (liczba po przecinku).
		/// </summary>
		public int? precision { get; set; }

		/// <summary>
		/// Minimalna ilość znaków.
		/// </summary>
		public int? minLength { get; set; }

		/// <summary>
		/// Maksymalna ilość znaków.
		/// </summary>
		public int? maxLength { get; set; }

		/// <summary>
		/// Informacja czy jest możliwość wyboru więcej niż jedej wartości z słownika lub czy jest więcej niż jeden typ.
		/// </summary>
		public Boolean? multipleChoices { get; set; }
		#endregion

		/// <summary>
		/// Every limit starts as null. Produkt.KonwertujFidy compares range and multipleChoices
		/// with == true, so null counts as false.
		/// </summary>
		public Restrictions()
		{
		}
	}

	/// <summary>
	/// Typ reprezentuje Id oraz value parametru Dictionary.
	/// </summary>
	public class Dictionary
	{
		#region Properties
		/// <summary>
		/// Identyfikator parametru Dictionary.
		/// </summary>
		public string id { get; set; }

		/// <summary>
		/// Nazwa parametru Dictionary.
		/// </summary>
		public string value { get; set; }
		#endregion

		public Dictionary()
		{
		}
	}
	/// <summary>
	/// Typ reprezentuje JSON danego parametru dla kategorii.
	/// </summary>
	public class CatParameter
	{
		#region Properties
		/// <summary>
		/// Produkt.KonwertujFidy finds a parameter by calling Equals on this id, so a null id here
		/// throws NullReferenceException.
		/// </summary>
		public string id { get; set; }
		/// <summary>
		/// Nazwa parametru.
		/// </summary>
		public string name { get; set; }

		/// <summary>
		/// Typ parametru.
		/// Wartości: dictionary, string, integer, float, dateTime
		/// </summary>
		public string type { get; set; }

		/// <summary>
		/// Czy parametr wymagany
		/// </summary>
		public Boolean required { get; set; }

		/// <summary>
		/// Opcjonalna jednostka dla parametru.
		/// Może być użyta do wskazania jednostki miary dla parametru (np.: GB)
		/// </summary>
		public string unit { get; set; }

		/// <summary>
		/// Dodatkowe informacje ograniczające wartości.
		/// </summary>
		public Restrictions restrictions { get; set; }

		/// <summary>
		/// Słownik wartości parametru.
		/// </summary>
		public List<Dictionary> dictionary { get; set; }

		#endregion

		/// <summary>
		/// Joins id, type and name with single spaces, and a null member becomes an empty string.
		/// For example, id "5", type "integer" and name null give "5 integer ".
		/// </summary>
		public string ZwrocKonrolkeDlaParametru()
		{
			return this.id + " " + this.type + " " + this.name;
		}
	}
}
