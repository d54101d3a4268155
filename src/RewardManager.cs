/*
 * Loads two XML resources into id-keyed tables on first access to Instance. REWARD elements become
 * Reward objects, and REWARD_TACTICS elements become RewardItems. Elements sharing an id merge
 * into one object, because Load looks the id up before creating one and then applies each element
 * to the existing object. A missing resource leaves its table empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;


/// <summary>
/// 킬보상 및 미션 보상 아이템 관리.
/// </summary>
public class RewardManager
{
    /// <summary>
    /// 하나의 인스턴스
    /// </summary>
    private static RewardManager s_instance;
    private Dictionary<string, Reward> m_table = new Dictionary<string, Reward>();

    private Dictionary<string, RewardItems> m_tableItems = new Dictionary<string, RewardItems>();

    public RewardManager()
    {
    }
    
    /// <summary>
    /// 리워드 기초 파일데이터
    /// </summary>
    private static string REWARD_DATA_FILE_NAME = "reward";   
    private static string REWARD_TACTICS_DATA_FILE_NAME = "reward_tactics";   

    public static void Instantiate()
    {
        // s_instance를 초기화 시킨다.
        RewardManager unused = Instance;
    }

    /// <summary>
    /// 하나의 인스턴스를 반환한다.
    /// </summary>
    public static RewardManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new RewardManager();
                s_instance.Load();
            }
            return s_instance;
        }
    }

    private void Load()
    {
        // 리워드의 값들의 xml 데이터를 로드해서 m_table에 보관한다.
        TextAsset xml = (TextAsset)Resources.Load("Data/" + REWARD_DATA_FILE_NAME, typeof(TextAsset));
        if (null != xml)
        {
            XmlDocument xmlDocument = new XmlDocument();

            xmlDocument.LoadXml(xml.ToString());
            XmlNodeList statsNode = xmlDocument.GetElementsByTagName("REWARD");
            foreach (XmlNode node in statsNode)
            {                
                // Every element needs an id attribute; without one the indexer yields null and
                // reading Value throws.
                string id = node.Attributes["id"].Value;                

                // Example: two REWARD elements with one id, one of type COIN and one of type BUCK,
                // end as a single Reward holding both amounts.
                Reward reward = GetRewardInfo(id);
                if (reward == null)
                {
                    reward = new Reward(id);
                    m_table.Add(id, reward);
                }

                reward.Load(node.Attributes);                
            }
        }

        TextAsset xml2 = (TextAsset)Resources.Load("Data/" + REWARD_TACTICS_DATA_FILE_NAME, typeof(TextAsset));
        if (null != xml2)
        {
            XmlDocument xmlDocument = new XmlDocument();

            xmlDocument.LoadXml(xml2.ToString());
            XmlNodeList statsNode = xmlDocument.GetElementsByTagName("REWARD_TACTICS");
            foreach (XmlNode node in statsNode)
            {
                string id = node.Attributes["id"].Value;
                // Example: three REWARD_TACTICS elements sharing an id give one RewardItems whose
                // list holds three values in file order.
                RewardItems reward = GetRewardItemsInfo(id);
                if (reward == null)
                {
                    reward = new RewardItems(id);
                    m_tableItems.Add(id, reward);
                }

                reward.Load(node.Attributes);
            }
        }
    }

    /// <summary>
    /// 리워드 정보 반환
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Reward GetRewardInfo(string id)
    {
        // Null, empty and unknown ids all return null rather than throwing.
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        if (m_table.ContainsKey(id) == true)
        {
            return m_table[id];
        }

        return null;
    }

    /// <summary>
    /// 리워드 아이템 리스트 반환
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public RewardItems GetRewardItemsInfo(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        if (m_tableItems.ContainsKey(id) == true)
        {
            return m_tableItems[id];
        }

        return null;
    }
}
