/*
 * Converts guide node graphs between in-memory sets, JSON text and an encrypted Base64 file form,
 * and builds live node objects from them by reflection. Export runs set → dictionary → MiniJSON
 * text → Encrypt → file. Import runs the reverse chain: ImportFromPath → ImportFromEncryptText →
 * ImportFromJson → Import. GenerateNode then creates one object per node, and only after all of
 * them exist does it fill their fields and properties, so a parameter holding a node id can point
 * at any node in the same set. String and int parameters may carry {P:Name} tokens, which
 * ReplaceParameter swaps for GlobalParameter values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;

using Avabel.AutoGuide.ActionNode;
using static Avabel.AutoGuide.ActionNode.DialogFocusActionNode;

namespace Avabel.AutoGuide
{
    public static class ActionNodeConverter
    {
        /// <summary>
        /// Encrypt 키/벡터
        /// </summary>
        private static readonly byte[] ENCRYPT_KEY = Encoding.UTF8.GetBytes("PLACEHOLDER_KEY_");

        /// <summary>
        /// Encrypt 키/벡터
        /// </summary>
        private static readonly byte[] ENCRYPT_VECTOR = ENCRYPT_KEY;

        /// <summary>
        /// Matches tokens such as {P:Name} whose name uses letters, digits or underscores; IsMatch
        /// decides whether ReplaceParameter keeps looping.
        /// </summary>
        public static Regex GLOBAL_PARAMETER_PATTERN = new Regex(@"({P:+)([A-Za-z0-9_]+)(})");
        /// <summary>
        /// Extracts only the name between "{P:" and "}", e.g. "Go {P:Abc} now" yields "Abc".
        /// </summary>
        public static Regex GLOBAL_PARAMETER_PATTERN_GREP = new Regex(@"(?<={P:)(.[^}]+)(?=})");
        /// <summary>
        /// Rebuilds the full token from a name, e.g. Abc → {P:Abc}; the doubled braces are literal
        /// braces in string.Format.
        /// </summary>
        public static string GLOBAL_PARAMETER_FORMAT = @"{{P:{0}}}";

        /// <summary>
        /// FirstNodeId and LastNodeId must be ids present in NodeList, or the final lookups in
        /// GenerateNode throw KeyNotFoundException.
        /// </summary>
        public struct ActionNodeSet
        {
            public List<ActionNodeInfo> NodeList;
            public int FirstNodeId;
            public int LastNodeId;
        }

        /// <summary>
        /// UTF-8 encodes the text, encrypts it in one TransformFinalBlock call with AES (Rijndael
        /// with a 128-bit block) in CBC mode with PKCS7 padding, and returns Base64; e.g. a 20-byte
        /// input pads to 32 bytes and gives 44 Base64 characters.
        /// </summary>
        public static string Encrypt(string text)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.KeySize = 128;
            rijndael.BlockSize = 128;
            rijndael.Key = ENCRYPT_KEY;
            rijndael.IV = ENCRYPT_VECTOR;

            // 암호 생성기
            ICryptoTransform transform = rijndael.CreateEncryptor();

            // 입력받은 문자열을 바이트 배열로 변환
            byte[] textArray = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(transform.TransformFinalBlock(textArray, 0, textArray.Length));
        }

        /// <summary>
        /// Mirror of Encrypt with the same settings; input that is not valid Base64 throws
        /// FormatException, and bytes made with other key settings throw CryptographicException
        /// when the padding check fails.
        /// </summary>
        public static string Decrypt(string cryptedText)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.KeySize = 128;
            rijndael.BlockSize = 128;
            byte[] cryptedBytes = Convert.FromBase64String(cryptedText);
            rijndael.Key = ENCRYPT_KEY;
            rijndael.IV = ENCRYPT_VECTOR;

            byte[] textArray = rijndael.CreateDecryptor().TransformFinalBlock(cryptedBytes, 0, cryptedBytes.Length);
            return Encoding.UTF8.GetString(textArray);
        }

        /// <summary>
        /// Each node becomes a dictionary of id, type, x, y and its raw parameter dictionary, so
        /// parameter values must already be types MiniJSON can serialize; the file is overwritten
        /// with the encrypted text, not plain JSON.
        /// </summary>
        public static void ExportToPath(string path, ActionNodeSet nodeInfo)
        {
            Dictionary<string, object> jsonRoot = new Dictionary<string, object>();
            List<object> linkedNodeList = new List<object>();

            foreach (var node in nodeInfo.NodeList)
            {
                Dictionary<string, object> paramDict = new Dictionary<string, object>()
                {
                    { "id", node.Id },
                    { "nodeType", node.NodeType },
                    { "x", node.Position.x },
                    { "y", node.Position.y },
                    { "parameters", node.Parameter }
                };
                linkedNodeList.Add(paramDict);
            }
            jsonRoot.Add("nodeList", linkedNodeList);
            jsonRoot.Add("firstNode", nodeInfo.FirstNodeId);
            jsonRoot.Add("lastNode", nodeInfo.LastNodeId);

            string text = MiniJSON.Json.Serialize(jsonRoot);
            File.WriteAllText(path, Encrypt(text));
        }

        public static void ImportFromPath(string path, out ActionNodeSet nodeSet)
        {
            string text = File.ReadAllText(path);
            ImportFromEncryptText(text, out nodeSet);
        }

        public static void ImportFromEncryptText(string cryptText, out ActionNodeSet nodeSet)
        {
            string text = Decrypt(cryptText);
            ImportFromJson(text, out nodeSet);
        }

        public static void ImportFromJson(string jsonText, out ActionNodeSet nodeSet)
        {
            // Text that is not a JSON object makes the as-cast yield null, and Import then throws
            // on its first lookup.
            Dictionary<string, object> jsonRoot = MiniJSON.Json.Deserialize(jsonText) as Dictionary<string, object>;
            Import(jsonRoot, out nodeSet);
        }

        /// <summary>
        /// 딕셔너리 데이터를 통해 NodeInfo를 생성하는 메서드
        /// </summary>
        /// <param name="jsonRoot"></param>
        public static void Import(Dictionary<string, object> jsonRoot, out ActionNodeSet nodeSet)
        {
            // A missing nodeList key throws KeyNotFoundException; a value that is not a list
            // becomes null and the loop below throws.
            List<object> linkedNodeList = jsonRoot["nodeList"] as List<object>;

            var nodeList = new List<ActionNodeInfo>();
            //기본 정보 로드
            foreach (var data in linkedNodeList)
            {
                var nodeData = data as Dictionary<string, object>;
                // Numbers go through ToString and Parse so that whatever numeric type the JSON
                // parser produced becomes int or float; a null parameters value is kept, and
                // GenerateNode skips it.
                var nodeInfo = new ActionNodeInfo()
                {
                    Id = int.Parse(nodeData["id"].ToString()),
                    NodeType = nodeData["nodeType"].ToString(),
                    Position = new Vector2(float.Parse(nodeData["x"].ToString()), float.Parse(nodeData["y"].ToString())),
                    Parameter = nodeData["parameters"] as Dictionary<string, object>
                };

                nodeList.Add(nodeInfo);
            }

            nodeSet = new ActionNodeSet()
            {
                NodeList = nodeList,
                FirstNodeId = int.Parse(jsonRoot["firstNode"].ToString()),
                LastNodeId = int.Parse(jsonRoot["lastNode"].ToString())
            };
        }

        /// <summary>
        /// 연결된 리스트를 불러와 ActionNodeView들을 생성하는 메서드
        /// </summary>
        /// <param name="nodeSet"></param>
        /// <param name="firstNode"></param>
        /// <param name="lastNode"></param>
        public static void GenerateNode(ActionNodeSet nodeSet, out IActionNode firstNode, out IActionNode lastNode)
        {
            // Works in two passes: the first creates every node, so the second can link node
            // references no matter their order in the list. Duplicate ids make nodeMap.Add throw
            // ArgumentException.
            var nodeMap = new Dictionary<int, IActionNode>();
            //오브젝트 생성
            foreach (var nodeInfo in nodeSet.NodeList)
            {
                IActionNode actionNode = null;
                var nodeType = ActionNodeType.Find(nodeInfo.NodeType);
                // Only the first public constructor is used, and each of its parameters gets its
                // declared default; a parameter without one gets DBNull.Value, so every parameter
                // is expected to be optional.
                var constructors = nodeType.GetConstructors();
                if (constructors.Length > 0)
                {
                    var firstConstructor = constructors[0];
                    var constructorParams = firstConstructor.GetParameters();
                    object[] invokeParam = new object[constructorParams.Length];
                    for(int i=0;i<constructorParams.Length;i++)
                    {
                        invokeParam[i] = constructorParams[i].DefaultValue;
                    }
                    actionNode = (IActionNode)Activator.CreateInstance(nodeType, invokeParam);
                }
                else
                {
                    // For a class with no public constructor, this call throws
                    // MissingMethodException.
                    actionNode = (IActionNode)Activator.CreateInstance(nodeType);
                }
                nodeMap.Add(nodeInfo.Id, actionNode);
            }
            //연결 정보 동기화
            foreach (var nodeInfo in nodeSet.NodeList)
            {
                var model = nodeMap[nodeInfo.Id];
                var modelType = model.GetType();
                var parameterDic = nodeInfo.Parameter;
                if (parameterDic != null)
                {
                    foreach (var parameterNode in parameterDic)
                    {
                        //필드 우선으로 탐색
                        MemberInfo findedPropertyInfo = modelType.GetField(parameterNode.Key);
                        //필드가 존재하지 않으면 프로퍼니 정보를 얻어옴
                        if (findedPropertyInfo == null)
                        {
                            findedPropertyInfo = modelType.GetProperty(parameterNode.Key);
                        }
                        if (findedPropertyInfo != null)
                        {
                            var propertyType = GetMemberType(findedPropertyInfo);
                            // E.g. a key whose member is typed IActionNode and holds 3 resolves to
                            // the node created for id 3, or to null if no such id exists.
                            var parsedValue = ConvertFromParameter(propertyType, parameterNode.Value, ref nodeMap);

                            SetMemberValue(model, findedPropertyInfo, parsedValue);
                        }
                    }
                }
            }

            // Looked up after linking, so the returned nodes already have their parameters set.
            lastNode = nodeMap[nodeSet.LastNodeId];
            firstNode = nodeMap[nodeSet.FirstNodeId];
        }

        /// <summary>
        /// Loops until no token remains. Each pass takes the first name found, parses it as a
        /// ParameterType member (Enum.Parse throws for an unknown name), and replaces every copy of
        /// that token with the value's ToString; e.g. "Hp {P:X}" becomes "Hp 5" if X maps to 5. A
        /// null input throws ArgumentNullException.
        /// </summary>
        public static string ReplaceParameter(string inputString)
        {
            while (GLOBAL_PARAMETER_PATTERN.IsMatch(inputString))
            {
                string targetKey = GLOBAL_PARAMETER_PATTERN_GREP.Match(inputString).ToString();
                ParameterType parameterType = (ParameterType)Enum.Parse(typeof(ParameterType), targetKey);
                inputString = inputString.Replace(string.Format(GLOBAL_PARAMETER_FORMAT, targetKey), GlobalParameter.Get(parameterType).ToString());
            }

            return inputString;
        }

        /// <summary>
        /// Picks a conversion by the member's type, in the order below, and returns null for types
        /// it does not handle; nodeMap is only read here, to resolve node ids.
        /// </summary>
        private static object ConvertFromParameter(Type memberType, object inputValue, ref Dictionary<int, IActionNode> nodeMap)
        {
            // Only a Nullable target returns null early; a null for an int or other value type
            // goes on and throws InvalidCastException in ValidTypeCheck.
            if (memberType.IsGenericType && memberType.GetGenericTypeDefinition() == typeof(Nullable<>) && inputValue == null)
                return null;

            // JSON arrays arrive as List<object>, and each element is converted recursively, so
            // [1,2] for an int[] member gives an int array of 1 and 2; input that is not a list
            // throws.
            if (memberType.IsArray)
            {
                var valueArray = inputValue as List<object>;
                var arrayType = memberType.GetElementType();
                var convertedArray = Array.CreateInstance(arrayType, valueArray.Count);

                for (int i = 0; i < valueArray.Count; i++)
                {
                    convertedArray.SetValue(ConvertFromParameter(arrayType, valueArray[i], ref nodeMap), i);
                }
                return convertedArray;
            }
            // This test also holds for object and for interfaces string implements, so such
            // members receive a string and never reach later branches; a null string throws in
            // ReplaceParameter.
            if (memberType.IsAssignableFrom(typeof(string)))
            {
                inputValue = ReplaceParameter(ValidTypeCheck<string>(inputValue));

                return ValidTypeCheck<string>(inputValue);
            }
            else if (memberType.IsAssignableFrom(typeof(int)))
            {
                // An int may be written as a token such as "{P:X}", resolved to its global value
                // first; a plain JSON number such as long 7 is converted to 7 by ValidTypeCheck.
                if (inputValue != null && GLOBAL_PARAMETER_PATTERN.IsMatch(inputValue.ToString()))
                {
                    string targetKey = GLOBAL_PARAMETER_PATTERN_GREP.Match(inputValue.ToString()).ToString();
                    ParameterType parameterType = (ParameterType)Enum.Parse(typeof(ParameterType), targetKey);
                    inputValue = GlobalParameter.Get(parameterType);
                }

                return ValidTypeCheck<int>(inputValue);

            }
            else if (memberType.IsAssignableFrom(typeof(float)))
            {
                return ValidTypeCheck<float>(inputValue);
            }
            else if (memberType.IsAssignableFrom(typeof(bool)))
            {
                return ValidTypeCheck<bool>(inputValue);
            }
            else if (memberType.IsAssignableFrom(typeof(Vector2)))
            {
                // Vectors are read from comma-separated text, e.g. "1.5,2" → (1.5, 2); extra parts
                // are ignored, and too few throw IndexOutOfRangeException.
                var number2Array = ToArrayFromString<float>(inputValue.ToString(), ',');
                return new Vector2(number2Array[0], number2Array[1]);
            }
            else if (memberType.IsAssignableFrom(typeof(Vector3)))
            {
                var number3Array = ToArrayFromString<float>(inputValue.ToString(), ',');
                return new Vector3(number3Array[0], number3Array[1], number3Array[2]);
            }
            else if (memberType.IsEnum)
            {
                // Enum.Parse is case-sensitive and also accepts numeric text.
                return Enum.Parse(memberType, inputValue.ToString());
            }
            else if (memberType.IsAssignableFrom(typeof(NPCElement)))
            {
            }
            else if (memberType.IsAssignableFrom(typeof(DialogInfo)))
            {
                // Expects "Target,Parameter" text: the first part names a FindDialogTarget member,
                // the second may hold tokens, and anything after a second comma is dropped.
                var args = inputValue.ToString().Split(',');
                return new DialogInfo()
                {
                    ComponentType = (FindDialogTarget)Enum.Parse(typeof(FindDialogTarget), args[0].ToString()),
                    TargetParameter = ReplaceParameter(args[1])
                };
            }
            else if (memberType.IsAssignableFrom(typeof(IActionNode)) || (memberType.IsGenericType && memberType.GetGenericTypeDefinition() == typeof(IDeliverablesAction<>)))
            {
                // The value is a node id; null input or an id not in the map falls through to
                // return null.
                if (inputValue != null)
                {
                    int nodeId = ValidTypeCheck<int>(inputValue);
                    if (nodeMap != null && nodeMap.ContainsKey(nodeId))
                    {
                        return nodeMap[nodeId];
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Empty pieces, such as from a trailing comma, throw FormatException for numeric T.
        /// </summary>
        public static T[] ToArrayFromString<T>(string value, char splitCharacter)
        {
            var stringArray = value.ToString().Split(splitCharacter);
            var array = new T[stringArray.Length];

            for (int i = 0; i < array.Length; i++)
            {
                array[i] = ValidTypeCheck<T>(stringArray[i]);
            }
            return array;
        }

        /// <summary>
        /// Returns the value unchanged when it is already a T; otherwise Convert.ChangeType needs
        /// IConvertible and throws InvalidCastException for null with a value-type T.
        /// </summary>
        public static T ValidTypeCheck<T>(object value)
        {
            if (value is T)
            {
                return (T)value;
            }
            else
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
        }

        /// <summary>
        /// Gives the type a value of this member carries; constructors and other member kinds give
        /// null.
        /// </summary>
        public static Type GetMemberType(MemberInfo member)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Event:
                    return ((EventInfo)member).EventHandlerType;
                case MemberTypes.Field:
                    return ((FieldInfo)member).FieldType;
                case MemberTypes.Method:
                    return ((MethodInfo)member).ReturnType;
                case MemberTypes.Property:
                    return ((PropertyInfo)member).PropertyType;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Members other than fields and properties are skipped; a property without a setter throws
        /// ArgumentException.
        /// </summary>
        public static void SetMemberValue(object dataObject, MemberInfo member, object value)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    ((FieldInfo)member).SetValue(dataObject, value);
                    break;
                case MemberTypes.Property:
                    ((PropertyInfo)member).SetValue(dataObject, value, null);
                    break;
            }
        }

        public static object GetMemberValue(object dataObject, MemberInfo member)
        {
            object value = null;
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    value = ((FieldInfo)member).GetValue(dataObject);
                    break;
                case MemberTypes.Property:
                    value = ((PropertyInfo)member).GetValue(dataObject, null);
                    break;
            }
            return value;
        }

        /// <summary>
        /// A null result becomes default(T), so a missing value read as int gives 0; a non-null
        /// value of another type throws InvalidCastException.
        /// </summary>
        public static T GetMemberValue<T>(object dataObject, MemberInfo member)
        {
            var value = GetMemberValue(dataObject, member);
            if (value == null)
                value = default(T);

            return (T)value;
        }

    }

}
