/*
 * Reads and writes auction data in a SQL Server database through one static helper class, and
 * defines a product object whose parameters can be turned into a single text value. Each helper
 * opens its own connection from the given connection string, runs one parameterised query, stored
 * procedure or scalar function with a long timeout, and closes the connection. The helpers share
 * no state except the timeout value, so they can be called in any order. Most failures are caught
 * rather than thrown: string methods return "" on success and the exception message on failure,
 * and lookups return "", -1, false or null instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;


namespace PELSANIA.RALSAVEL.Aukcje.Oferty
{
    #region Procedury SQL

    /// <summary>
    /// Groups all database access for auction fields, statuses, tokens, debug logging and running
    /// auctions; every method is self-contained and needs only a connection string plus key values.
    /// </summary>
    static class ProcedurySQL
    {
        /// <summary>
        /// Timeout in seconds applied to almost every command: 1200 seconds is 20 minutes, far
        /// above the SqlCommand default of 30 seconds.
        /// </summary>
        private static int commandTimeoutShort = 1200;

        /// <summary>
        /// Deletes the stored field rows of one auction, returning "" when the delete runs and the
        /// exception message otherwise; no rows matching is still a success.
        /// </summary>
        public static string UsunPolaAukcji(int IdAukcji, string connectionString)
        {
            string output = "";

            // Rows whose fid_numer is in the fixed list are kept; every other field row of the
            // auction is removed.
            string sqlQuery = "delete from auk_all_aukcje_pola where id_aukcji = @id_aukcji and fid_numer not in (3,16,17,18,19,20,21,22,23)";

            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();

                using (SqlCommand myCommand = new SqlCommand(sqlQuery, con))
                {
                    myCommand.CommandType = CommandType.Text;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@Id_Aukcji", SqlDbType.Int).Value = IdAukcji;
                    myCommand.ExecuteNonQuery();
                }

                // On the error path these lines are skipped, and the using declaration closes the
                // connection when control leaves the try block.
                con.Close();
                con.Dispose();

                return output;
            }
            catch (Exception ex)
            {
                output = ex.Message;

                return output;
            }
        }

        public static string AUK_ALL_ZapiszPoleAukcjiDynamiczneRest(string connectionString, int? ID_Aukcji,
                                                                                            int sellFormId, 
                                                                                            int sellFormResType,
                                                                                            string sellFormVal,
                                                                                            int fidOpt)
        {
            try
            {
                string output = "";
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                using (SqlCommand myCommand = new SqlCommand("dbo.AUK_ALL_ZapiszPoleAukcjiDynamiczneRest", con))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@ID_Aukcji", SqlDbType.Int).Value = ID_Aukcji;
                    myCommand.Parameters.Add("@sellFormId", SqlDbType.Int).Value = sellFormId;
                    myCommand.Parameters.Add("@sellFormResType", SqlDbType.Int).Value = sellFormResType;
                    myCommand.Parameters.Add("@sellFormVal", SqlDbType.VarChar).Value = sellFormVal;
                    myCommand.Parameters.Add("@sellFormOptions", SqlDbType.Int).Value = fidOpt;
                    // Runs the procedure for its side effects; whatever single value it may return
                    // is not read.
                    myCommand.ExecuteScalar();
                }
                con.Close();
                con.Dispose();

                return output;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public static string UsunPoleAukcjiRest(string connectionString, int? ID_Aukcji,int sellFormId, int restType)
        {
            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                using (SqlCommand myCommand = new SqlCommand("dbo.AUK_ALL_UsunPoleAukcjiRest", con))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@ID_Aukcji", SqlDbType.Int).Value = ID_Aukcji;
                    myCommand.Parameters.Add("@sellFormId", SqlDbType.Int).Value = sellFormId;
                    myCommand.Parameters.Add("@restTyp", SqlDbType.Int).Value = restType;
                    myCommand.ExecuteScalar();
                }
                con.Close();
                con.Dispose();

                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Looks up the auction number stored for an auction id and returns it as text, or "" when
        /// the lookup fails.
        /// </summary>
        public static string PobierzNrAukcji(string connectionString, int? ID_Aukcji)
        {
            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                string result;

                using (SqlCommand myCommand = new SqlCommand("select NUMER_AUKCJI from AUK_ALL_AUKCJE where ID = @aukId", con))
                {
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.Add("@aukId", SqlDbType.Int).Value = ID_Aukcji;
                    // With no matching row ExecuteScalar returns null and ToString throws, so the
                    // catch returns ""; a NULL column comes back as DBNull, whose text is also "".
                    result = myCommand.ExecuteScalar().ToString();
                }
                con.Close();
                con.Dispose();

                return result;
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the delivery method name for a shipment id, or "" when no row is found or any
        /// error occurs.
        /// </summary>
        public static string PobierzNazweSposobuDostawy(string connectionString, string guid)
        {
            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                string result;

                using (SqlCommand myCommand = new SqlCommand("select shipmentName from AUK_ALL_DANE_DOSTAWY where shipmentId = @guid", con))
                {
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.CommandType = CommandType.Text;
                    // The id is sent as varchar of size 50, so a longer value is cut to its first
                    // 50 characters before the comparison.
                    myCommand.Parameters.Add("@guid", SqlDbType.VarChar,50).Value = guid;
                    result = myCommand.ExecuteScalar().ToString();
                }
                con.Close();
                con.Dispose();

                return result;
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Reads the REST column of an auction as an int; -1 means the read failed.
        /// </summary>
        public static int PobierzStatusRestAukcji(string connectionString, int ID_Aukcji)
        {
            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                int result;

                using (SqlCommand myCommand = new SqlCommand("select REST from AUK_ALL_AUKCJE where ID = @aukId", con))
                {
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.Add("@aukId", SqlDbType.Int).Value = ID_Aukcji;
                    // Convert.ToInt32 turns a missing row (null) into 0, while a NULL column
                    // (DBNull) throws and ends up as -1 in the catch.
                    result = Convert.ToInt32(myCommand.ExecuteScalar());
                }

                con.Close();
                con.Dispose();

                return result;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Picks the base URL for API calls: an environment variable overrides everything,
        /// otherwise a database function chooses between the production and sandbox URLs.
        /// </summary>
        public static string PobierzUrlTryb(string connectionString)
        {
            // Any non-empty value of ALLEGRO_API_URL is returned as is, and the database is never
            // queried.
            string urlZUstawien = Environment.GetEnvironmentVariable("ALLEGRO_API_URL");
            if (!String.IsNullOrEmpty(urlZUstawien)) return urlZUstawien;

            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                string result;

                using (SqlCommand myCommand = new SqlCommand("select dbo.AUK_Func_PodajTrybSystemu(1)", con))
                {
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.CommandType = CommandType.Text;
                    result = myCommand.ExecuteScalar().ToString();
                }

                con.Close();
                con.Dispose();

                // Only the exact text "P" selects the production URL; any other result, including
                // "" from a NULL, selects the sandbox URL, while an exception falls back to
                // production.
                if (result != "P")
                {
                    return "https://api.allegro.pl.allegrosandbox.pl";
                }
                else
                {
                    return "https://api.allegro.pl";
                }
            }
            catch (Exception e)
            {
                return "https://api.allegro.pl";
            }
        }

        /// <summary>
        /// Reads the IMPORTOWANA flag of an auction as an int, with -1 meaning the read failed.
        /// </summary>
        public static int PobierzStatusImportuAukcji(string connectionString, int ID_Aukcji)
        {
            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                int result;

                // isnull makes a NULL flag read as 1, so only a missing auction row gives 0 (null
                // converts to 0) instead of an exception.
                using (SqlCommand myCommand = new SqlCommand("select isnull(IMPORTOWANA, 1) from AUK_ALL_AUKCJE where ID = @aukId", con))
                {
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.Add("@aukId", SqlDbType.Int).Value = ID_Aukcji;
                    result = Convert.ToInt32(myCommand.ExecuteScalar());
                }

                con.Close();
                con.Dispose();

                return result;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Reads the account setting with code NiePobierajZmianAukcji for the given configuration
        /// id.
        /// </summary>
        public static int PobierzKonfiguracjePobieraniaZmian(string connectionString, int idKonta)
        {
            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                int result;

                using (SqlCommand myCommand = new SqlCommand("select WARTOSC from AUK_KONFIGURACJA_POZ where ID_KONFIGURACJI = @id_konta and KOD = 'NiePobierajZmianAukcji'", con))
                {
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.Add("@id_konta", SqlDbType.Int).Value = idKonta;
                    // No matching row gives 0; a NULL or non-numeric WARTOSC makes the conversion
                    // throw, and the catch returns -1.
                    result = Convert.ToInt32(myCommand.ExecuteScalar());
                }

                con.Close();
                con.Dispose();

                return result;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Writes a text value into one named column of an auction row; typ is accepted but plays
        /// no part in the update, and the result is "" or the exception message.
        /// </summary>
        public static string UpdatePole(string connectionString, int ID_Aukcji, string nazwaPola, string wartosc, string typ)
        {
            try
            {

                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                // The column name cannot be a parameter, so it is wrapped in brackets with each
                // "]" doubled: a name like a]b becomes [a]]b] and is read as one identifier.
                string sqlQuery = "update AUK_ALL_AUKCJE set [" + nazwaPola.Replace("]", "]]") + "] = @val where ID = @aukId";
                using (SqlCommand myCommand = new SqlCommand(sqlQuery, con))
                {
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.Add("@aukId", SqlDbType.Int).Value = ID_Aukcji;
                    // The value is sent as non-Unicode varchar of up to 4000 characters, so the
                    // database converts it to the column's type, and a conversion failure surfaces
                    // as the returned message.
                    myCommand.Parameters.Add("@val", SqlDbType.VarChar, 4000).Value = wartosc;
                    myCommand.ExecuteNonQuery();
                }

                con.Close();
                con.Dispose();

                return "";

            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// Saves one image URL for an auction and account through a stored procedure, with
        /// miniatura passed through as an int; returns "" or the exception message.
        /// </summary>
        public static string PobierzZdjeciaAukcji(string connectionString, int? ID_Aukcji, int idKonta, string url, int miniatura)
        {
            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                using (SqlCommand myCommand = new SqlCommand("dbo.AUK_ALL_ZapiszZdjecieRestFID", con))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@ID_Aukcji", SqlDbType.Int).Value = ID_Aukcji;
                    myCommand.Parameters.Add("@id_konta", SqlDbType.Int).Value = idKonta;
                    myCommand.Parameters.Add("@url", SqlDbType.VarChar).Value = url;
                    myCommand.Parameters.Add("@miniatura", SqlDbType.Int).Value = miniatura;
                    // @errorMessage is sent as an input holding "", and nothing is read back from
                    // it after the call.
                    myCommand.Parameters.Add("@errorMessage", SqlDbType.VarChar).Value = "";
                    myCommand.ExecuteScalar();
                }
                con.Close();
                con.Dispose();

                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Runs a stored procedure that works on the auction's fields and the temporary field
        /// table; returns "" or the exception message.
        /// </summary>
        public static string SkopiujPolaRestDoTMP(string connectionString, int? ID_Aukcji)
        {
            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                using (SqlCommand myCommand = new SqlCommand("dbo.AUK_ALL_SkopiujPolaRestDoTMP", con))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@ID_Aukcji", SqlDbType.Int).Value = ID_Aukcji;
                    myCommand.ExecuteScalar();
                }
                con.Close();
                con.Dispose();

                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Runs the stored procedure paired with the copy above for the same auction id; returns ""
        /// or the exception message.
        /// </summary>
        public static string PrzywrocPolaRestTMP(string connectionString, int? ID_Aukcji)
        {
            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                using (SqlCommand myCommand = new SqlCommand("dbo.AUK_ALL_PrzywrocPolaRestTMP", con))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@ID_Aukcji", SqlDbType.Int).Value = ID_Aukcji;
                    myCommand.ExecuteScalar();
                }
                con.Close();
                con.Dispose();

                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// Deletes every row of the temporary field table for one auction; returns "" even when no
        /// row matched, or the exception message on failure.
        /// </summary>
        public static string WyczyscPolaTMP(int IdAukcji, string connectionString)
        {
            string output = "";

            string sqlQuery = "delete from auk_all_aukcje_pola_tmp where id_aukcji = @id_aukcji";

            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();

                using (SqlCommand myCommand = new SqlCommand(sqlQuery, con))
                {
                    myCommand.CommandType = CommandType.Text;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@Id_Aukcji", SqlDbType.Int).Value = IdAukcji;
                    myCommand.ExecuteNonQuery();
                }

                con.Close();
                con.Dispose();

                return output;
            }
            catch (Exception ex)
            {
                output = ex.Message;

                return output;
            }
        }

        /// <summary>
        /// Sets REST to 1 for one auction; running it again leaves the same value, and a missing id
        /// changes nothing but still returns "".
        /// </summary>
        public static string UstawStatusRest(int IdAukcji, string connectionString)
        {
            string output = "";

            string sqlQuery = "update AUK_ALL_AUKCJE set REST = 1 where ID =  @id_aukcji";


            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();

                using (SqlCommand myCommand = new SqlCommand(sqlQuery, con))
                {
                    myCommand.CommandType = CommandType.Text;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@Id_Aukcji", SqlDbType.Int).Value = IdAukcji;
                    myCommand.ExecuteNonQuery();
                }

                con.Close();
                con.Dispose();

                return output;
            }
            catch (Exception ex)
            {
                output = ex.Message;

                return output;
            }
        }

        /// <summary>
        /// Sets IMPORTOWANA to 1 for one auction, with the same return rules as the REST update
        /// above.
        /// </summary>
        public static string UstawStatusImportAukcji(int IdAukcji, string connectionString)
        {
            string output = "";

            string sqlQuery = "update AUK_ALL_AUKCJE set IMPORTOWANA = 1 where ID =  @id_aukcji";


            try
            {
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();

                using (SqlCommand myCommand = new SqlCommand(sqlQuery, con))
                {
                    myCommand.CommandType = CommandType.Text;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@Id_Aukcji", SqlDbType.Int).Value = IdAukcji;
                    myCommand.ExecuteNonQuery();
                }

                con.Close();
                con.Dispose();

                return output;
            }
            catch (Exception ex)
            {
                output = ex.Message;

                return output;
            }
        }

        /// <summary>
        /// Gets the authorisation header value for an account from a scalar database function;
        /// returns null on any failure, including when the function yields no value, and "" when it
        /// yields NULL.
        /// </summary>
        public static string PobierzBearer(int idKonf, string connectionString)
        {
            try
            {
                using SqlConnection conn = new SqlConnection(connectionString);
                conn.Open();
                string beartoken = "";
                string myselect = "select dbo.AUK_Func_PodajRESTApiHeaderAuthBearer(@IdKonta)";
                using (SqlCommand myCommand = new SqlCommand(myselect, conn))
                {
                    myCommand.CommandType = CommandType.Text;
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@IdKonta", SqlDbType.Int).Value = idKonf;
                    beartoken = myCommand.ExecuteScalar().ToString();
                }

                conn.Close();
                conn.Dispose();
                return beartoken;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Turns the numeric token check into a bool: only a result of exactly 1 counts as valid,
        /// so 0, -1 (error) and any other number give false.
        /// </summary>
        public static bool SprawdzWaznoscTokenaRest(int idKonf, string connectionString)
        {
            bool isValid = false;
            if (SprawdzWaznoscTokena(idKonf, connectionString) != 1)
            {

                isValid = false;
            }
            else
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Returns the raw int from the token-check function for an account, or -1 when the call or
        /// conversion fails.
        /// </summary>
        public static int SprawdzWaznoscTokena(int idKonf, string connectionString)
        {
            int isValid = 0;
            try
            {

                using SqlConnection conn = new SqlConnection(connectionString);
                conn.Open();
                // CommandType is not set here, so the command uses the default Text type, which
                // the select statement needs.
                using (SqlCommand myCommand = new SqlCommand("select dbo.AUK_Func_CheckAuthBearer(@idkonta)", conn))
                {
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.Parameters.Add("@idkonta", SqlDbType.Int).Value = idKonf;
                    isValid = Convert.ToInt32(myCommand.ExecuteScalar());
                }

                conn.Close();
                conn.Dispose();
                return isValid;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Inserts one request/response pair with their times and an error text into the log table;
        /// every failure is swallowed, so logging can never break the caller.
        /// </summary>
        public static void ZapiszDebugLog(string connectionString, string requestInfo, DateTime requestDate, string responseInfo, DateTime responseDate, string error)
        {
            string sqlQuery = @"insert into AUK_ALL_LOG(REQUEST, REQUEST_DATA, RESPONSE, RESPONSE_DATA, ERROR_MSG) 
				            values (@requestInfo, @requestDate, @responseInfo, @responseDate,@error)";
            try
            {
                // The connection is created without a string and only gets one just before
                // opening, after all parameters are added.
                using (SqlConnection con = new SqlConnection())
                {
                    using (SqlCommand myCommand = new SqlCommand(sqlQuery, con))
                    {
                        myCommand.CommandType = CommandType.Text;
                        myCommand.CommandTimeout = commandTimeoutShort;

                        // A size of -1 declares varchar(max), so long request and response bodies
                        // are stored without truncation.
                        myCommand.Parameters.Add("@requestInfo", SqlDbType.VarChar, -1).Value = requestInfo;
                        myCommand.Parameters.Add("@requestDate", SqlDbType.DateTime).Value = requestDate;
                        myCommand.Parameters.Add("@responseInfo", SqlDbType.VarChar, -1).Value = responseInfo;
                        myCommand.Parameters.Add("@responseDate", SqlDbType.DateTime).Value = responseDate;
                        myCommand.Parameters.Add("@error", SqlDbType.VarChar).Value = error;
                        con.ConnectionString = connectionString;
                        con.Open();
                        myCommand.ExecuteNonQuery();
                        con.Close();
                        con.Dispose();
                    }
                }

            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Reports whether debug mode is on for system 1; an empty connection string, an error or
        /// any value other than 1 gives false.
        /// </summary>
        public static bool SprawdzTrybDebug(string connectionString)
        {
            if (String.IsNullOrEmpty(connectionString)) return false;
            try
            {
                int isDebug = 0;
                using SqlConnection con = new SqlConnection(connectionString);
                con.Open();
                // The with (nolock) hint reads the flag without waiting on locks held by other
                // transactions, and isnull turns a NULL flag into 0.
                using (SqlCommand myCommand = new SqlCommand("select isnull(debug,0) debug from auk_systemy with (nolock) where id_systemu = 1", con))
                {
                    myCommand.CommandTimeout = commandTimeoutShort;
                    myCommand.CommandType = CommandType.Text;
                    isDebug = Convert.ToInt32(myCommand.ExecuteScalar());
                }
                con.Close();
                con.Dispose();

                if (isDebug == 1) return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the auction numbers of all auctions of an account with status code 'T' and a
        /// non-null number; an account with none gives an empty list, while any error gives null.
        /// </summary>
        public static List<string> ZwrocListeTrwających(string connectionString, int idKonta)
        {
            try
            {
                List<string> trwajaceIds = new List<string>();
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();
                    string trwajaceQ = "select NUMER_AUKCJI from AUK_ALL_AUKCJE where ID_KONTA = @id_konta and KOD_STATUSU = 'T' and NUMER_AUKCJI is not null";
                    // No timeout is set on this command, so it uses the SqlCommand default of 30
                    // seconds instead of the long shared timeout.
                    using (SqlCommand myCommand = new SqlCommand(trwajaceQ, conn))
                    {
                        myCommand.Parameters.Add("@id_konta", SqlDbType.Int).Value = idKonta;
                        using (SqlDataReader dr = myCommand.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // GetString needs NUMER_AUKCJI to be a character column; any other
                                // type throws and the method returns null.
                                trwajaceIds.Add(dr.GetString(0));
                            }
                        }
                    }
                }

                return trwajaceIds;
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
    #endregion

    #region Produkt DTO

    /// <summary>
    /// Product data shaped for deserialising, with an id, name, category, parameter list and image
    /// list.
    /// </summary>
    public class Produkt
    {
        public string id { get; set; }
        public string name { get; set; }
        public Category category { get; set; }
        public List<Parameter> parameters { get; set; }
        public List<Image> images { get; set; }

        #region Destylacja Fidow
        /// <summary>
        /// Builds the text value of one product parameter, looking up its definition in parList by
        /// matching id; parList must hold such an entry, or reading its properties throws.
        /// </summary>
        public string KonwertujFidy(Parameter par, List<CatParameter> parList)
        {
            string wartoscFid = "";
            // par.id must be a numeric string, otherwise int.Parse throws before the lookup runs.
            int fidNumb = int.Parse(par.id);
            int fidType;

            var searchPar = parList.Find(x => x.id.Equals(par.id));

            if (searchPar.required == true) { fidType = 2; }
            else { fidType = 3; }

            switch (searchPar.type)
            {
                case "dictionary":
                    if (searchPar.restrictions.multipleChoices == true)
                    {
                        fidType = 1;
                        break;
                    }
                    fidType = 1;
                    break;
                case "integer":
                    if (searchPar.restrictions.range == true)
                    {
                        fidType = 3;
                        break;
                    }
                    fidType = 2;
                    break;
                case "float":
                    if (searchPar.restrictions.range == true)
                    {
                        fidType = 3;
                        break;
                    }
                    fidType = 2;
                    break;
                case "string":
                    fidType = 2;
                    break;
                default:
                    fidType = 2;
                    break;
            }

            // Later sources override earlier ones: values are joined first, then non-empty
            // valuesIds replace them, and a rangeValue replaces both.
            if (par.values != null)
            {
                if (par.values.Count > 0)
                {
                    // For example values ["red","blue"] give "red,blue", and an empty or null list
                    // leaves the result as "".
                    wartoscFid = String.Join(",", par.values.ToArray());
                }
            }
            if (par.valuesIds != null)
            {
                if (par.valuesIds.Count > 0)
                {
                    wartoscFid = String.Join(",", par.valuesIds.ToArray());
                }
            }

            // A range with from 5 and to 10 gives "5-10", regardless of any values or ids set
            // before it.
            if (par.rangeValue != null)
            {
                wartoscFid = par.rangeValue.from + "-" + par.rangeValue.to;
            }
            
            return wartoscFid;
        }
        #endregion
    }

    #endregion
}
