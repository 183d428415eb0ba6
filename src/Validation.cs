using System;
using System.Collections.Generic;

namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	public class Validation
	{
		#region Properties
		public List<Error> errors { get; set; }

		/// <summary>
		/// Data ostatniej walidacji w formacie ISO- 8601. Przykładowy preferowany format RR-MM-DDTHH:mm:ss.sZ
		/// </summary>
		public DateTime? validatedAt { get; set; }
		#endregion

		/// <summary>
		/// The errors list starts null, not empty. ValidatedAt stays null until it is assigned.
		/// </summary>
		public Validation()
		{
		}
	}
}
