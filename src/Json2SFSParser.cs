/*
 * Converts a JSON text into a SmartFox ISFSObject by parsing it with JSONObject and walking the
 * resulting tree. Parse creates the root object and parseObject copies each keyed field with a
 * typed Put call, recursing for nested objects. parseArray handles arrays and reports, through its
 * out parameter, the type of the last element it handled; parseObject ignores that value. Numbers
 * are always stored as ints, and JSON types with no case (null, and booleans inside arrays) are
 * skipped.
 */
using System;
using Sfs2X.Entities.Data;

public class Json2SFSParser
{
    public Json2SFSParser()
    {
    }
    /// <summary>
    /// A root that is not a JSON object, such as "[1,2]", yields an empty SFSObject, because
    /// parseObject only handles the OBJECT type.
    /// </summary>
    public static ISFSObject Parse(string json_text)
    {
        ISFSObject sfs = new SFSObject();
        JSONObject jo = new JSONObject(json_text);
        sfs = parseObject(jo, sfs);
        return sfs;
    }
    /// <summary>
    /// Fills sfsObj in place and also returns it. Parse uses the returned object, while the nested
    /// call for an OBJECT field relies on the in-place fill.
    /// </summary>
    private static ISFSObject parseObject(JSONObject obj, ISFSObject sfsObj)
    {
        switch (obj.type)
        {
            case JSONObject.Type.OBJECT:
                {
                    for (int i = 0; i < obj.list.Count; i++)
                    {
                        // Keys and values are parallel lists, so keys[i] names list[i]. When keys
                        // is empty, no field is written.
                        if ((obj.keys).Count != 0)
                        {
                            string key = obj.keys[i];
                            JSONObject jObject = obj.list[i];

                            switch (jObject.type)
                            {       
                                case JSONObject.Type.STRING:
                                    sfsObj.PutUtfString(key, jObject.str);
                                    break;
                                case JSONObject.Type.NUMBER:
                                    // The cast drops any fraction, so 2.7 is stored as 2.
                                    sfsObj.PutInt(key, (int)jObject.n);
                                    break;                                                            
                                case JSONObject.Type.BOOL:
                                    sfsObj.PutBool(key, jObject.b);
                                    break;                                  
                                case JSONObject.Type.ARRAY:
                                    ISFSArray sfsArr = new SFSArray();
                                    JSONObject.Type res = new JSONObject.Type();
                                    sfsArr = parseArray(jObject, sfsArr, out res);
                                    sfsObj.PutSFSArray(key, sfsArr);
                                    break;
                                case JSONObject.Type.OBJECT:
                                    ISFSObject sfs = new SFSObject();
                                    parseObject(jObject, sfs);
                                    sfsObj.PutSFSObject(key, sfs);
                                    break;                                   
                            }
                        }                        
                    }
                    break;
                }
        }        
        return sfsObj;
    }

    /// <summary>
    /// Appends each element to sfsArr in order. result ends up as the type of the last STRING,
    /// NUMBER or OBJECT element, or, after a nested array, whatever the inner call reported. For
    /// example, ["a", 1] reports NUMBER, while [1, "a"] reports STRING.
    /// </summary>
    private static ISFSArray parseArray(JSONObject obj, ISFSArray sfsArr, out JSONObject.Type result)
    {
        result = new JSONObject.Type();

        for (int i = 0; i < obj.list.Count; i++)
        {
            JSONObject jObject = obj.list[i];

            switch (jObject.type)
            {            
                case JSONObject.Type.STRING:
                    {
                        sfsArr.AddUtfString(jObject.str);
                        result = JSONObject.Type.STRING;
                        break;
                    }                   
                case JSONObject.Type.NUMBER:
                    {
                        sfsArr.AddInt((int)jObject.n);
                        result = JSONObject.Type.NUMBER;
                        break;
                    }                                          
                // A nested array is kept only when its last typed element was a number and every
                // element is an int; it is then
                // flattened into an int array, so [[1,2],[3]] becomes two int arrays, while nested
                // string or object arrays are dropped.
                case JSONObject.Type.ARRAY:
                    {
                            ISFSArray tmpArr = new SFSArray();                                                                                       
                            tmpArr = parseArray(jObject, tmpArr, out result);
                            bool allInt = result == JSONObject.Type.NUMBER;
                            // Checks every element even when the last one was a number. For
                            // example, [[1,"a",2]] reports NUMBER, but "a" is not an int, so the
                            // inner array is dropped. Int arrays produced by deeper nesting also
                            // fail the int test.
                            for (int j = 0; allInt && j < tmpArr.Size(); j++)
                            {
                                allInt = tmpArr.GetElementAt(j) is int;
                            }
                            if(allInt)
                            {
                                int[] tmpI = new int[tmpArr.Size()];
                                for (int j = 0; j < tmpArr.Size(); j++)
                                {
                                    tmpI[j] = tmpArr.GetInt(j);
                                }
                                sfsArr.AddIntArray(tmpI);
                            }
                        break;
                    }
                case JSONObject.Type.OBJECT:
                    {                        
                        SFSObject sfs = new SFSObject();
                        parseObject(jObject, sfs);
                        sfsArr.AddSFSObject(sfs);
                        result = JSONObject.Type.OBJECT;
                        break;
                    }                    
            }
        }
        return sfsArr;
    }
}
