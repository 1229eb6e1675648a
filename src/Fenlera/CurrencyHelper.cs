/*
 * Maps a locale string in language_COUNTRY form, such as "de_AT", to a currency code through a
 * fixed table that the static constructor fills once. A null or unknown locale is reported through
 * Unity's exception log and yields "N/A" rather than throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenlera
{
    public static class CurrencyHelper
    {
        /// <summary>
        /// Keys match exactly and case-sensitively, so "en-US" or "en_us" miss; several locales
        /// share one code, e.g. every euro entry gives "EUR".
        /// </summary>
        private static readonly Dictionary<string, string> symbolsByCode;

        static CurrencyHelper()
        {
            symbolsByCode = new Dictionary<string, string>();

            symbolsByCode.Add("en_US", "USD");
            symbolsByCode.Add("en_GB", "GBP");
            symbolsByCode.Add( "de_DE", "EUR" );
            symbolsByCode.Add( "de_AT", "EUR" );
            symbolsByCode.Add( "de_LI", "CHF" );
            symbolsByCode.Add( "de_LU", "EUR" );
            symbolsByCode.Add( "de_CH", "CHF" );
            symbolsByCode.Add( "fr_FR", "EUR" );
            symbolsByCode.Add( "es_ES", "EUR" );
            symbolsByCode.Add( "it_IT", "EUR" );
            symbolsByCode.Add( "it_CH", "CHF" );
            symbolsByCode.Add( "en_CA", "CAD" );
            symbolsByCode.Add( "fr_CA", "CAD" );
            symbolsByCode.Add("pt_BR", "BRL");
            symbolsByCode.Add("en_AU", "AUD");
        }

        public static string GetCurrencyCode( string locale )
        {
            string code = null;
            // Dictionary lookup throws on a null key, so a null locale skips it and falls through
            // to the "N/A" branch.
            if ( locale != null )
                symbolsByCode.TryGetValue( locale, out code );
            
            if ( string.IsNullOrEmpty( code ) )
            {
                // LogException only logs, so the caller still gets a non-null string back.
                Debug.LogException( new Exception("Failed to find currency code for locale - " + locale) );
                code = "N/A";
            }

            return code;
        } 
    }
}
