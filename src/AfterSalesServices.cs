namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
	/// <summary>
	/// Typ reprezentuje serwisu posprzedażowe
	/// </summary>
	public class AfterSalesServices
	{
		#region Properties
		/// <summary>
		/// Domyślny okres rękojmi.
		/// W przypadku, gdy oferta (offers) ma listę dostępnych okresów reklamacji, należy podać dokładnie po jednym z listy dla każdego z serwisów (claims,
		/// implicitWarranty, returnPolicy i warranty).Np."afterSalesServicesTerms" : {
				/// "claims" : {
					/// "id" : "fe450ad1-d453-41a5-ac5b-bade05845b4a"
				/// },
				/// "implicitWarranty" : {
		/// "id" : "0f2fca9b-445c-445b-ae7d-ce017eeec41c"
				/// },
				/// "returnPolicy" : {
					/// "id" : "c583265b-9cf9-41c1-8528-4d2c3d2f43a9"
				/// },
				/// "warranty" : {
					/// "id" : "da649369-37c2-4c35-9c61-94bec9e83c71"
		/// }
		/// }
		/// }"
		/// Dodatkowo,dla każdej z grup dostępnych okresów reklamacji, należy podać wszystkie okresy, jakie oferta może zawierać (chodzi o podanie wszystkich "id") w danej grupie.
		/// Tzn. jeżeli z pola afterSalesServicesTerms.["claims","implicitWarranty","returnPolicy",warranty"]
		/// zwraca tablice objects z więcej niż 1 elementem,
		/// należy podać przykładowo: "afterSalesServicesTerms" :
		/// { "claims" : [
				/// {
		/// "id" : "fe450ad1-d453-41a5-ac5b-bade05845b4a"
				/// }, {
					/// "id" :"dd8b10e9-2683-49c9-8007-0f2915f03a9f"
					/// },
					/// {
						/// "id" :"8ab681de-19e9-48fe-95a3-0b367a1a971c"
			/// } ],
				/// "implicitWarranty" : [
					/// {
						/// "id" :"0f2fca9b-445c-445b-ae7d-ce017eeec41c" },
						/// {
							/// "id" : "2852f721-d89f-4923-9fea-ffa96f17da51"
						/// },
						/// {
							/// "id" : "e3850cf5-6095-44c8-b976-6db9b51437f1"
				/// } ],
					/// "returnPolicy" : [
						/// {
							/// "id" : "c583265b-9cf9-41c1-8528-4d2c3d2f43a9"
						/// },
						/// {
							/// "id" : "de0c8122-8aaa-43d5-8302-b077d05c82db"
						/// },
						/// {
							/// "id":"edbfce36-7bf1-4753-98a5-a143b22f615f"
						/// }
					/// ],
						/// "warranty" : [
							/// {
								/// "id" : "da649369-37c2-4c35-9c61-94bec9e83c71"
							/// },
							/// {
								/// "id" : "acb51c6b-0e6f-474f-85d3-49c4b6ef0f80"
							/// },
							/// {
								/// "id" :"b88206fd-12b3-489b-b0fd-248d4a38ab5f"
		/// } ] }
		///
		/// }"
		/// </summary>
		public ImpliedWarranty impliedWarranty { get; set; }

		/// <summary>
		///  Domyślny zwrot.
		/// W przypadku, gdy oferta (offers) ma listę dostępnych okresów reklamacji, należy podać dokładnie po jednym z listy dla każdego z serwisów (claims,
		/// implicitWarranty, returnPolicy i warranty).Np."afterSalesServicesTerms" : {
				/// "claims" : {
					/// "id" : "fe450ad1-d453-41a5-ac5b-bade05845b4a"
				/// },
				/// "implicitWarranty" : {
		/// "id" : "0f2fca9b-445c-445b-ae7d-ce017eeec41c"
				/// },
				/// "returnPolicy" : {
					/// "id" : "c583265b-9cf9-41c1-8528-4d2c3d2f43a9"
				/// },
				/// "warranty" : {
					/// "id" : "da649369-37c2-4c35-9c61-94bec9e83c71"
		/// }
		/// }
		/// }"
		/// Dodatkowo,dla każdej z grup dostępnych okresów reklamacji, należy podać wszystkie okresy, jakie oferta może zawierać (chodzi o podanie wszystkich "id") w danej grupie.
		/// Tzn. jeżeli z pola afterSalesServicesTerms.["claims","implicitWarranty","returnPolicy",warranty"]
		/// zwraca tablice objects z więcej niż 1 elementem,
		/// należy podać przykładowo: "afterSalesServicesTerms" :
		/// { "claims" : [
				/// {
		/// "id" : "fe450ad1-d453-41a5-ac5b-bade05845b4a"
				/// }, {
					/// "id" :"dd8b10e9-2683-49c9-8007-0f2915f03a9f"
					/// },
					/// {
						/// "id" :"8ab681de-19e9-48fe-95a3-0b367a1a971c"
			/// } ],
				/// "implicitWarranty" : [
					/// {
						/// "id" :"0f2fca9b-445c-445b-ae7d-ce017eeec41c" },
						/// {
							/// "id" : "2852f721-d89f-4923-9fea-ffa96f17da51"
						/// },
						/// {
							/// "id" : "e3850cf5-6095-44c8-b976-6db9b51437f1"
				/// } ],
					/// "returnPolicy" : [
						/// {
							/// "id" : "c583265b-9cf9-41c1-8528-4d2c3d2f43a9"
						/// },
						/// {
							/// "id" : "de0c8122-8aaa-43d5-8302-b077d05c82db"
						/// },
						/// {
							/// "id":"edbfce36-7bf1-4753-98a5-a143b22f615f"
						/// }
					/// ],
						/// "warranty" : [
							/// {
								/// "id" : "da649369-37c2-4c35-9c61-94bec9e83c71"
							/// },
							/// {
								/// "id" : "acb51c6b-0e6f-474f-85d3-49c4b6ef0f80"
							/// },
							/// {
								/// "id" :"b88206fd-12b3-489b-b0fd-248d4a38ab5f"
		/// } ] }
		///
		/// }"
		/// </summary>
		public ReturnPolicy returnPolicy { get; set; }

		/// <summary>
		/// Okres gwarancji producenta.
		/// W przypadku, gdy oferta (offers) ma listę dostępnych okresów reklamacji, należy podać dokładnie po jednym z listy dla każdego z serwisów (claims,
		/// implicitWarranty, returnPolicy i warranty).Np."afterSalesServicesTerms" : {
				/// "claims" : {
					/// "id" : "fe450ad1-d453-41a5-ac5b-bade05845b4a"
				/// },
				/// "implicitWarranty" : {
		/// "id" : "0f2fca9b-445c-445b-ae7d-ce017eeec41c"
				/// },
				/// "returnPolicy" : {
					/// "id" : "c583265b-9cf9-41c1-8528-4d2c3d2f43a9"
				/// },
				/// "warranty" : {
					/// "id" : "da649369-37c2-4c35-9c61-94bec9e83c71"
		/// }
		/// }
		/// }"
		/// Dodatkowo,dla każdej z grup dostępnych okresów reklamacji, należy podać wszystkie okresy, jakie oferta może zawierać (chodzi o podanie wszystkich "id") w danej grupie.
		/// Tzn. jeżeli z pola afterSalesServicesTerms.["claims","implicitWarranty","returnPolicy",warranty"]
		/// zwraca tablice objects z więcej niż 1 elementem,
		/// należy podać przykładowo: "afterSalesServicesTerms" :
		/// { "claims" : [
				/// {
		/// "id" : "fe450ad1-d453-41a5-ac5b-bade05845b4a"
				/// }, {
					/// "id" :"dd8b10e9-2683-49c9-8007-0f2915f03a9f"
					/// },
					/// {
						/// "id" :"8ab681de-19e9-48fe-95a3-0b367a1a971c"
			/// } ],
				/// "implicitWarranty" : [
					/// {
						/// "id" :"0f2fca9b-445c-445b-ae7d-ce017eeec41c" },
						/// {
							/// "id" : "2852f721-d89f-4923-9fea-ffa96f17da51"
						/// },
						/// {
							/// "id" : "e3850cf5-6095-44c8-b976-6db9b51437f1"
				/// } ],
					/// "returnPolicy" : [
						/// {
							/// "id" : "c583265b-9cf9-41c1-8528-4d2c3d2f43a9"
						/// },
						/// {
							/// "id" : "de0c8122-8aaa-43d5-8302-b077d05c82db"
						/// },
						/// {
							/// "id":"edbfce36-7bf1-4753-98a5-a143b22f615f"
						/// }
					/// ],
						/// "warranty" : [
							/// {
								/// "id" : "da649369-37c2-4c35-9c61-94bec9e83c71"
							/// },
							/// {
								/// "id" : "acb51c6b-0e6f-474f-85d3-49c4b6ef0f80"
							/// },
							/// {
								/// "id" :"b88206fd-12b3-489b-b0fd-248d4a38ab5f"
		/// } ] }
		///
		/// }"
		/// </summary>
		public Warranty warranty { get; set; }
		#endregion

		/// <summary>
		/// Fills only the missing warranty, return and implied-warranty objects and keeps existing
		/// ones with their ids. A new object has a null id. Repeated calls change nothing more, so
		/// callers can call this every time.
		/// </summary>
		public void InicjujNulle()
		{
			// Aukcja and Offer call this method whether or not afterSalesServices was already
			// present. After it returns, all three members can be dereferenced without a null
			// check.
			if (impliedWarranty == null)
			{
				impliedWarranty = new ImpliedWarranty();
			}

			// The new ReturnPolicy carries a null id. Its id must still be chosen from the offer's
			// list of available periods before it can stand for a real policy.
			if (returnPolicy == null)
			{
				returnPolicy = new ReturnPolicy();
			}

			// The check is per member, so one missing member is filled without replacing the two
			// that are present.
			if (warranty == null)
			{
				warranty = new Warranty();
			}
		}
	}
}
