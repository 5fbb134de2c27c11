/*
 * Reads and writes a public field by name through reflection. An unknown name yields null on read
 * and does nothing on write.
 */
using System.Reflection;

public class ParameterHelper {
	
	public static object GetField(object inObj, string fieldName)
    {
        object value = null;
        // Calling GetType on a null object throws, so inObj must not be null.
        FieldInfo fieldInfo = inObj.GetType().GetField(fieldName);
        if (fieldInfo != null)
        {
            value = fieldInfo.GetValue(inObj);            
        }

        return value;
    }


    public static void SetField(object inObj, string fieldName, object newValue)
    {
        FieldInfo fieldInfo = inObj.GetType().GetField(fieldName);        
        if (fieldInfo != null)
        {
            fieldInfo.SetValue(inObj, newValue);
        }
    }

}
