using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;


/// <summary>
/// 주인공 스텟 매니저
/// </summary>
public sealed class StatsManager
{
    /// <summary>
    /// 기초 데이터 파일명
    /// </summary>
    private const string DATA_FILE_NAME = "stats";

    /// <summary>
    /// 하나의 인스턴스
    /// </summary>
    private static StatsManager s_instance;

    /// <summary>
    /// 스텟 테이블
    /// </summary>
    private Dictionary<int, Attributes> m_table = new Dictionary<int, Attributes>();

    public StatsManager()
    {
    }

    public static void Instantiate()
    {
        // s_instance를 초기화 시킨다.
        StatsManager unused = Instance;        
    }

    /// <summary>
    /// 하나의 인스턴스를 반환한다.
    /// </summary>
    public static StatsManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new StatsManager();
                s_instance.Load();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// 레벨 정보 수
    /// </summary>
    public int Count
    {
        get { return m_table.Count; }
    }

    /// <summary>
    /// Not a MonoBehaviour, so the engine never calls this by itself.
    /// </summary>
    void Awake()
    {
        s_instance = this;
        Load();
    }

    private void LoadAttrValue(Attributes attributes, Attr.Type type, string strTemp)
    {
        if (string.IsNullOrEmpty(strTemp))
        {
            return;
        }
        // Types missing from the row leave their Attributes slot untouched.
        attributes[(int)type] = new Attr(type, Convert.ToSingle(strTemp, System.Globalization.CultureInfo.InvariantCulture));
    }

    private void LoadAttributes(XmlAttributeCollection attrCollection)
    {
        Attributes attributes = new Attributes();

        // 포인트에 대한 데이터 타입 변환 - Microsoft Xml 라이브러리 이용
        int point = Convert.ToInt32(attrCollection["point"].Value);

        // 속성치 정보 읽어 들이기
        for (int i = 0; i < (int)Attr.Type._COUNT; ++i)
        {
            var type = (Attr.Type)i;
            var strType = type.ToString();

            // 속성치의 타입에 대한 데이터 가져오기
            if (attrCollection.GetNamedItem(strType) != null)
            {
                LoadAttrValue(attributes, type, attrCollection[strType].Value);
            }
        }

        // Rows are keyed by their point value; a duplicate point makes Add throw.
        m_table.Add(point, attributes);
    }

    /// <summary>
    /// 스텟 값 파일 로드.
    /// </summary>
    private void Load()
    {
        UnityEngine.Debug.LogWarning("LOAD - STATS MANAGER");
        
        TextAsset xml = (TextAsset)Resources.Load("Data/" + DATA_FILE_NAME, typeof(TextAsset));
        if (null != xml)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xml.ToString());
            XmlNodeList statsNode = xmlDocument.GetElementsByTagName("STATS");
            foreach (XmlNode node in statsNode)
            {
                LoadAttributes(node.Attributes);
            }            
        }
    }

    /// <summary>
    /// 스텟을 초기화하고 다시 데이터를 로드함.
    /// </summary>
    public void Reload()
    {
        m_table.Clear();        
        Load();
    }

    /// <summary>
    /// 스텟값을 구한다.
    /// </summary>
    /// <param name="point"></param>
    /// <param name="type"></param>
    /// <param name="statValue"></param>
    /// <returns></returns>
    public bool GetStatValue(int point, Attr.Type type, out float statValue)
    {
        Attributes attributes = null;
        if (m_table.TryGetValue(point, out attributes) == true)
        {
            // Assumes the row has an Attr for this type; a type absent from the data may not be
            // filled in.
            statValue = attributes[type].Value;
            return true;
        }
        statValue = 0f;
        return false;
    }
}
