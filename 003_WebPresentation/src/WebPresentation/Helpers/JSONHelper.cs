/*
 * Wraps DataContractJsonSerializer so that JSON converts to and from typed objects through UTF-8
 * byte streams, using the object's runtime type to build the serializer.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Helpers {
    public class JSONHelper {
        public static T Deserialize<T>( string json, bool isJsonStringLowered = true ) {
            // T needs a public parameterless constructor. This instance is returned unchanged when
            // json is null or empty.
            T obj = Activator.CreateInstance<T>();
            if( isJsonStringLowered && json != null ) {
                // Lowercasing applies to the whole text, values included. Callers must expect
                // lowercase strings in the result.
                json = json.ToLower();
            }
            if( !string.IsNullOrEmpty( json ) ) {
                using( var ms = new MemoryStream( Encoding.UTF8.GetBytes( json ) ) ) {
                    var serializer = new DataContractJsonSerializer( obj.GetType() );
                    obj = (T) serializer.ReadObject( ms );
                }
            }
            return obj;
        }

        public static string Serialize<T>( T obj ) {
            // obj must be non-null, because its runtime type rather than T chooses the serializer.
            var serializer = new DataContractJsonSerializer( obj.GetType() );
            var serializedData = string.Empty;

            using( var ms = new MemoryStream() ) {
                serializer.WriteObject( ms, obj );
                serializedData = Encoding.UTF8.GetString( ms.ToArray() );
            }

            return serializedData;
        }
    }
}
