/*
 * Reflection helpers that read and write public properties chosen by name at run time.
 * DateSetHelper provides extension methods on any model, and DataSet<TModel> provides static
 * equivalents plus a property copy. All lookups compare names exactly, so case matters. A name
 * that is not found yields a default value, except in SetProperty, which throws.
 */
using Enterprise.PayrollApp.Common.Dto;
using System.Reflection;
namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class DateSetHelper
   {
      /// <summary>
      /// Scans the properties in order and takes the first name match. It returns "" when the
      /// property is missing, null when the property holds null, and throws InvalidCastException
      /// when the property is not a string.
      /// </summary>
      public static string GetString<Model>(this Model Sender, string FieldName)
      {
         string Retvalue = "";
         PropertyInfo[] props = Sender.GetType().GetProperties();

         for (int i = 0; i < props.Length; i++)
         {

            if (props[i].Name == FieldName)
            {
               Retvalue = (string)props[i].GetValue(Sender);
               break;
            }
         }
         return Retvalue;
      }
      /// <summary>
      /// Unboxing to decimal? works for both decimal and decimal? properties, and a null value
      /// becomes 0. Any other property type throws on the cast.
      /// </summary>
      public static decimal GetDecimal<Model>(this Model Sender, string FieldName)
      {
         decimal Retvalue = 0;
         PropertyInfo[] props = Sender.GetType().GetProperties();

         for (int i = 0; i < props.Length; i++)
         {

            if (props[i].Name == FieldName)
            {
               Retvalue = ((decimal?)props[i].GetValue(Sender)) ?? 0;
               break;
            }
         }
         return Retvalue;
      }
      /// <summary>
      /// Same pattern as GetDecimal: double and double? properties work, null becomes 0, and other
      /// types throw.
      /// </summary>
      public static double GetDouble<Model>(this Model Sender, string FieldName)
      {
         double Retvalue = 0;
         PropertyInfo[] props = Sender.GetType().GetProperties();

         for (int i = 0; i < props.Length; i++)
         {

            if (props[i].Name == FieldName)
            {
               Retvalue = ((double?)props[i].GetValue(Sender)) ?? 0;
               break;
            }
         }
         return Retvalue;
      }
      /// <summary>
      /// Converts the value to the property's underlying type, so nullable properties are
      /// supported. For example, "12.5" set on a decimal? property is converted to 12.5m. A null
      /// value skips the conversion and is passed as null.
      /// </summary>
      public static void SetProperty<TModel>(this TModel sender, string propertyName, object value)
      {
         var propertyInfo = sender.GetType().GetProperty(propertyName);
         if (propertyInfo == null)
         {
            throw new ArgumentException("Property '" + propertyName + "' not found on type " + sender.GetType().Name);
         }

         var propType = propertyInfo.PropertyType;
         var underlyingType = Nullable.GetUnderlyingType(propType) ?? propType; // Check if it's Nullable and get the base type

         object convertedValue = null;
         if (value != null)
         {
            convertedValue = Convert.ChangeType(value, underlyingType);
         }

         propertyInfo.SetValue(sender, convertedValue);
      }
   }

   public static class DataSet<TModel> 
   {
      /// <summary>
      /// Uses the compile-time type TModel, not the runtime type, and skips read-only properties.
      /// Reference-typed values are assigned, not cloned, so source and target end up pointing at
      /// the same objects.
      /// </summary>
      public static void CopyProperties(TModel source, TModel target)
      {
         PropertyInfo[] properties = typeof(TModel).GetProperties();

         foreach (var property in properties)
         {
            if (property.CanWrite)
            {
               property.SetValue(target, property.GetValue(source));
            }
         }
      }

      /// <summary>
      /// Converts straight to the declared PropertyType and, unlike SetProperty, does not unwrap
      /// Nullable first. Returns the same instance it was given.
      /// </summary>
      public static TModel SetValue(TModel sender, string cField, object obj)
      {
         PropertyInfo[] props = sender.GetType().GetProperties();
         for (int i = 0; i < props.Length; i++)
         {

            if (props[i].Name == cField)
            {
               props[i].SetValue(sender, Convert.ChangeType(obj,props[i].PropertyType) ); 
               break;
            }
         }
         return sender;
      }

      /// <summary>
      /// Unboxes directly to decimal, so a null value or a non-decimal property throws. A missing
      /// name returns 0.
      /// </summary>
      public static decimal GetValue(TModel sender, string cField)
      {
         decimal Retvalue = 0;
         PropertyInfo[] props = sender.GetType().GetProperties();

         for (int i = 0; i < props.Length; i++)
         {

            if (props[i].Name == cField)
            {
               Retvalue = (decimal)props[i].GetValue(sender); ;
               break;
            }
         }
         return Retvalue;
      }

      /// <summary>
      /// Returns "" only when the name is not found. A property holding null returns null.
      /// </summary>
      public static string GetStringValue(TModel sender, string cField)
      {
         string Retvalue = "";
         PropertyInfo[] props = sender.GetType().GetProperties();

         for (int i = 0; i < props.Length; i++)
         {

            if (props[i].Name == cField)
            {
               Retvalue = (string)props[i].GetValue(sender); ;
               break;
            }
         }
         return Retvalue;
      }
   }
}
