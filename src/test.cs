/*
 * Defines nested JSON data classes for a sample school list, world chat messages and store
 * purchases, and a MonoBehaviour that drives JsonParser from two on-screen buttons. Each button
 * builds a school of three students; the first serializes the school and its list, and the second
 * also parses both strings back into objects. The results are kept only in locals. LMWorldChatJson
 * also derives a send time from its message id.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataModel
{
    public class StudentJsonData
    {
        public int ID;
        public string Name;
        public int Age;
    }

    public class SchoolJsonData
    {
        public List<StudentJsonData> TList = new List<StudentJsonData>();
    }

    public class LMWorldChatJson //聊天数据
    {
        public string ID = string.Empty;
        public string Name = string.Empty;
        public string Message = string.Empty;
        public string Level = string.Empty;
        public string ModId = string.Empty;
        public int allianceRank = 0;
        public string MessageId = string.Empty;
        public bool IsMouth = false;
        public string asn = string.Empty;//战盟简称
        public string allianceId = string.Empty;
        //客户端本地数据
        public int K = 0, X = 0, Y = 0, Z = 0;
        public long time = 0;
        /// <summary>
        /// Takes the time from the part after the underscore in MessageId and returns whether ID
        /// equals Name. For example "abc_1700000000123" splits into two parts and parses to
        /// 1700000000123, which is above 2000000000 and becomes 1700000000. With no underscore or
        /// more than one, time keeps its old value; a non-numeric second part sets time to 0.
        /// </summary>
        public bool ParserChatData()
        {
            string[] msgids = MessageId.Split('_');
            long t = 0;
            if (msgids.Length == 2)
            {
                long.TryParse(msgids[1], out t);
                time = t;
                if (time > long.Parse("2000000000"))//防止时间为毫秒
                {
                    time = time / 1000;
                }
            }

            return ID == Name;//是否为自己的聊天
        }
    }

    public class SIGNDATA_A //单笔交易的数据模型
    {
        public string orderId = string.Empty;//合法唯一的交易号，由GooglePlay产生的。
        public string packageName = string.Empty;//包名
        public string productId = string.Empty;//预付请求中的商品id
        public long purchaseTime = 0L;//预付请求的时间戳
        public int purchaseState = 0;//预付请求状态
        public string developerPayload = string.Empty;//预付请求中的填写的自定义数据
        public string purchaseToken = string.Empty;//预付请求的token
    }
    /// <summary>
    /// The constructor copies only the seven inherited fields from the given record, so the fields
    /// added here stay empty strings until set; a null argument throws.
    /// </summary>
    public class LMPAYDATA : SIGNDATA_A //完整的交易数据
    {
        public string signature = string.Empty;//交易数据的sha1校验码
        public string purchaseId = string.Empty;
        public string signData = string.Empty;//原始交易数据
        public string op = string.Empty; //玩家操作
        public string pf = string.Empty; //平台
        public string deviceId = string.Empty; //设备号

        public string ipAddress = string.Empty;

        public string priceAmountMicros = string.Empty; //真实支付的金额
        public string priceCurrencyCode = string.Empty; //真实支付的货币/各国参考代码

        public LMPAYDATA(SIGNDATA_A data)
        {
            this.orderId = data.orderId;  //合法唯一的交易号，由GooglePlay产生的。
            this.packageName = data.packageName; // 包名
            this.productId = data.productId; //预付请求中的商品id
            this.purchaseTime = data.purchaseTime; //预付请求的时间戳
            this.purchaseState = data.purchaseState; //预付请求状态
            this.developerPayload = data.developerPayload; //预付请求中的填写的自定义数据
            this.purchaseToken = data.purchaseToken; //预付请求的token
        }
    }

    /// <summary>
    /// Shares several fields with SIGNDATA_A but names them sku and token, and adds item type,
    /// original JSON and signature; its fields start as null, not empty strings.
    /// </summary>
    public class Purchase
    {
        public string itemType;
        public string orderId;
        public string packageName;
        public string sku;
        public long purchaseTime;
        public int purchaseState;
        public string developerPayload;
        public string token;
        public string originalJson;
        public string signature;

    }

    public class PayMore
    {
        public string purchaseId = string.Empty;
        public string deviceId = string.Empty;
    }
}

public class Test : MonoBehaviour
{
    void Start()
    {
    }

    void OnGUI()
    {
        // The button sits at the top-left corner, 100 by 50; OnGUI can run several times per
        // frame, and GUI.Button returns true only on the call that handles the click.
        if (GUI.Button(new Rect(0, 0, 100, 50), "ObjectToJson"))
        {
            DataModel.SchoolJsonData school = new DataModel.SchoolJsonData();
            for (int i = 0; i < 3; i++)
            {
                DataModel.StudentJsonData student = new DataModel.StudentJsonData();
                student.ID = i;
                student.Name = "name" + i;
                // IDs 0 to 2 get ages 22, 23 and 24.
                student.Age = i + 22;
                school.TList.Add(student);
            }
            string schoolJson = JsonParser.Convert2Json<DataModel.SchoolJsonData>(school);
            string listJson = JsonParser.ConvertList2Json<DataModel.StudentJsonData>(school.TList);
        }

        if (GUI.Button(new Rect(120, 0, 100, 50), "JsonToObject"))
        {
            DataModel.SchoolJsonData school = new DataModel.SchoolJsonData();
            for (int i = 0; i < 3; i++)
            {
                DataModel.StudentJsonData student = new DataModel.StudentJsonData();
                student.ID = i;
                student.Name = "name" + i;
                student.Age = i + 22;
                school.TList.Add(student);
            }
            string schoolJson = JsonParser.Convert2Json<DataModel.SchoolJsonData>(school);
            string listJson = JsonParser.ConvertList2Json<DataModel.StudentJsonData>(school.TList);
            // A parse failure gives null here instead of throwing, because JsonParser catches the
            // exception.
            DataModel.SchoolJsonData parsedSchool = JsonParser.Convert2Type<DataModel.SchoolJsonData>(schoolJson);
            List<DataModel.StudentJsonData> parsedList = JsonParser.Convert2ListType<DataModel.StudentJsonData>(listJson);
        }
    }
}
