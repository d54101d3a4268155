/*
 * Holds six Attr slots, one per Attr.Type, indexed by the enum's integer value, and offers
 * copying, adding, scaled adding, text listing and a combined stat calculation over them.
 * ApplyAttributes sums the incoming values into a temporary pre-multiply set and pairs it with a
 * freshly built post-multiply set. It then rewrites each slot of this object from the slot's own
 * value plus those sets, capping DEF at 90. Most methods find the target slot through the incoming
 * Attr's m_type, so they rely on every slot being filled. The listing methods walk the slots in
 * index order through GetEnumerator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attributes : IEnumerable
{
	const float STR_TO_HP_FACTOR = 0.05f;
	const float STR_TO_SPD_FACTOR = 0.05f;
	const float STR_TO_DEF_FACTOR = 0.05f;


	/// <summary>
	/// The array always has six slots. The parameterless and list constructors put an Attr of type
	/// (Attr.Type)i in slot i, which is what lets the type indexer use the enum value as the array
	/// index.
	/// </summary>
	public Attr[] m_attrs = new Attr[6];

	public Attributes()
	{
		for (int i = 0; i < 6; ++i){
			m_attrs[i]          = new Attr((Attr.Type)i);
		}
	}

	/**
   * コピーコンストラクタ
   * @param attrList コピー元
	 */
	public Attributes(List<Attr> attrList)
	{
		// Every slot is created first so that CopyFrom below has a target for each type. Types
		// absent from the list keep their freshly constructed state, and a later entry of the same
		// type overwrites an earlier one.
		for (int i = 0; i < 6; ++i) {
			m_attrs[i]          = new Attr((Attr.Type)i);
		}

		foreach (var attr in attrList)
		{
			this[attr.m_type].CopyFrom(attr);
		}
	}

	/**
   * コピーコンストラクタ
   * @param src コピー元
	 */
	public Attributes(Attributes src)
	{
		// Each source Attr goes through the Attr copy constructor into the slot of its own type,
		// so the new object holds its own Attr instances rather than those of src. Types whose
		// index is 6 or more are skipped.
		foreach (Attr attr in src)
		{
			if (m_attrs.Length > (int)attr.m_type)
			{
				this[attr.m_type] = new Attr(attr);
			}
		}
	}

	public int Length
	{
		get { return m_attrs.Length; }
	}


	public Attr this[Attr.Type t]
	{
		get
		{
			return m_attrs[(int)t];
		}
		set
		{
			m_attrs[(int)t] = value;
		}
	}

	public Attr this[int i]
	{
		get
		{
			return m_attrs[i];
		}
		set
		{
			m_attrs[i] = value;
		}
	}

	public IEnumerator GetEnumerator()
	{
		for (int i = 0; i < m_attrs.Length; ++i)
		{
			yield return m_attrs[i];
		}
	}

	/**
   * 配列の数が不正だった場合にtrue
	 */
	public bool IsInvalidate()
	{
		// The initializer always makes six slots, but the field is public, so this catches an
		// array that was later replaced with one of another length.
		if (m_attrs.Length != 6)
		{
			return true;
		}
		return false;
	}

	/**
   * エレメントのリセット
	 */
	public void Reset()
	{
		foreach (Attr attribute in m_attrs)
		{
			attribute.Reset();
		}
	}

	/**
   * エレメントのリセット
   * @param attributes リセット後にコピーするエレメント
	 */
	public void Reset(List<Attr> attributes)
	{
		// All slots are reset before copying, so a type missing from the list ends in its reset
		// state instead of keeping its old value.
		foreach (Attr attribute in m_attrs)
		{
			attribute.Reset();
		}
		foreach (Attr attr in attributes)
		{
			m_attrs[(int)attr.m_type].CopyFrom(attr);
		}
	}

	public void CopyFrom(Attributes src)
	{
		// Only Value is copied, unlike in the constructors, so the existing Attr objects stay in
		// place.
		foreach (Attr attr in src)
		{
			this[attr.m_type].Value = attr.Value;
		}
	}

	/**
   * エレメントのコピー
   * @param attrList コピー元のエレメント
	 */
	public void CopyFrom(List<Attr> attrList)
	{
		foreach (Attr attr in attrList)
		{
			this[attr.m_type].Value = attr.Value;
		}
	}

	/**
   * エレメント値の加算
   * @param attr 加算するのエレメント
	 */
	public void Add(Attr attr)
	{
		this[attr.m_type].Value += attr.Value;
	}

	/**
   * エレメント値の加算
   * @param attributes 加算するのエレメント
	 */
	public void Add(List<Attr> attributes)
	{
		// Entries of the same type accumulate: two HP entries of 5 and 3 add 8 to the HP slot.
		foreach (Attr attr in attributes)
		{
			this[attr.m_type].Value += attr.Value;
		}
	}

	public void ApplyAttribute(Attr attr, float rate)
	{
		// Example: an Attr with Value 20 applied at rate 0.5 adds 10 to the matching slot, and
		// rate 1 adds the full 20.
		float appliedValue = attr.Value * rate;

		this[attr.m_type].Value += appliedValue;
	}

	public void ApplyAttribute(Attr attr)
	{
		ApplyAttribute(attr, 1.0f);
	}

	/**
		 * 各エレメントの計算.
     * 計算 = ( 基礎 + 加算 ) + ( 基礎 + 加算 ) * 乗算
     * @param preAttributes 乗算前Elementデータ
     * @param postAttributes 乗算後Elementデータ
	 */
	private void ApplyAttributes(Attributes preAttributes, Attributes postAttributes)
	{
		// Each Calc method reads only its own type from this object, so the order of these writes
		// does not change the results. ATK is computed here as a plain stat, while its post value
		// is also read by CalcAttack as an extra multiplier on POW.
		this[Attr.Type.ATK].Value = CalcSimple(Attr.Type.ATK, preAttributes, postAttributes);
		this[Attr.Type.RP].Value = CalcSimple(Attr.Type.RP, preAttributes, postAttributes);
		this[Attr.Type.HP].Value = CalcHealthPoint(preAttributes, postAttributes);
		this[Attr.Type.SPD].Value = CalcSpeed(preAttributes, postAttributes);
		// The cap applies after the multiplier: a computed 120 is stored as 90, while 40 stays 40.
		// There is no lower bound.
		this[Attr.Type.DEF].Value = Mathf.Min(90.0f, CalcDefence(preAttributes, postAttributes));
		this[Attr.Type.POW].Value = CalcAttack(preAttributes, postAttributes);
	}

	/**
     * 各エレメントの計算
     * @param attrList 加算するエレメント
     */
	public void ApplyAttributes(List<Attr> attrList)
	{
		// Values of the same type are summed into a fresh pre-multiply set. The post-multiply set
		// is a second fresh Attributes with nothing added to it.
		Attributes noneAttributes = new Attributes();
		Attributes emptyAttributes = new Attributes();

		foreach (Attr attr in attrList)
		{
			noneAttributes[attr.m_type].Value += attr.Value;
		}

		ApplyAttributes(noneAttributes, emptyAttributes);
	}

	public void ApplyAttributes(Attributes attributes)
	{
		Attributes noneAttributes = new Attributes();
		Attributes emptyAttributes = new Attributes();

		// Same path as the list overload, walking the source's six slots in order.
		foreach (Attr attr in attributes)
		{
			noneAttributes[attr.m_type].Value += attr.Value;
		}

		ApplyAttributes(noneAttributes, emptyAttributes);
	}

	public int CollectAttrToList(List<Attr> attrList)
	{
		int attrCount = 0;

		// Zero values are left out. The Attr objects themselves, not copies, are appended after
		// whatever the list already holds, and the returned count covers only the entries appended
		// by this call.
		foreach (Attr attribute in this.m_attrs)
		{
			if (attribute.Value != 0)
			{
				attrList.Add(attribute);
				++attrCount;
			}
		}

		return attrCount;
	}

	/**
     * 単純な計算
     * 計算 = ( 基礎 + 加算 ) + ( 基礎 + 加算 ) * 乗算
     * @param type header of element
     * @param preAttributes attribute parameter of pre-multiply value
     * @param postAttributes attribute parameter of post-multiply value
	 */
	float CalcSimple(Attr.Type type, Attributes preAttributes, Attributes postAttributes)
	{
		float calcResult = 0;
		// Worked example: base 10, pre 5 and post 0.2 give start 15 and a result of 15 + 15 * 0.2
		// = 18. A post value of 0 leaves the start unchanged.
		float start = this[type].Value + preAttributes[type].Value;

		calcResult = start;
		calcResult += start * postAttributes[type].Value;

		return calcResult;
	}

	/**
   * HPの計算
   * 計算 = ( 基礎 + 加算 ) + ( 基礎 + 加算 ) * 乗算
   * @param preAttributes attribute parameter of pre-multiply value
   * @param postAttributes attribute parameter of post-multiply value
	 */
	float CalcHealthPoint(Attributes preAttributes, Attributes postAttributes)
	{
		float calcResult = 0;
		float start = this[Attr.Type.HP].Value + preAttributes[Attr.Type.HP].Value;

		calcResult = start;
		calcResult += start * postAttributes[Attr.Type.HP].Value;

		return calcResult;
	}

	/**
     * 移動速度の計算
     * 計算 = ( 基礎 + 加算 ) + ( 基礎 + 加算 ) * 乗算
     * @param preAttributes attribute parameter of pre-multiply value
     * @param postAttributes attribute parameter of post-multiply value
	 */
	float CalcSpeed(Attributes preAttributes, Attributes postAttributes)
	{
		float calcResult = 0;
		float start = this[Attr.Type.SPD].Value + preAttributes[Attr.Type.SPD].Value;

		calcResult = start;
		calcResult += start * postAttributes[Attr.Type.SPD].Value;

		return calcResult;
	}

	/**
     * 防御力の計算
     * 計算 = ( 基礎 + 加算 ) + ( 基礎 + 加算 ) * 乗算
     * @param preAttributes attribute parameter of pre-multiply value
     * @param postAttributes attribute parameter of post-multiply value
     * @return 計算結果
	 */
	float CalcDefence(Attributes preAttributes, Attributes postAttributes)
	{
		float calcResult = 0;
		float start = this[Attr.Type.DEF].Value + preAttributes[Attr.Type.DEF].Value;

		calcResult = start;
		calcResult += start * postAttributes[Attr.Type.DEF].Value;

		return calcResult;
	}

	/**
   * ATKの計算
   * 計算 = (( 基礎 + 加算 ) + ( 基礎 + 加算 ) * 乗算) * ( 1 + ATK乗算 )
   * @param preAttributes attribute parameter of pre-multiply value
   * @param postAttributes attribute parameter of post-multiply value
   * @return 計算結果
	 */
	float CalcAttack(Attributes preAttributes, Attributes postAttributes)
	{
		float calcResult = 0;
		float start = this[Attr.Type.POW].Value + preAttributes[Attr.Type.POW].Value;

		calcResult = start;
		calcResult += start * postAttributes[Attr.Type.POW].Value;
		// The POW result is multiplied again by (1 + post ATK). With base 10, pre 0, post POW 0.5
		// and post ATK 0.1, the start of 10 becomes 15, then 15 + 1.5 = 16.5.
		calcResult += calcResult * postAttributes[Attr.Type.ATK].Value;

		return calcResult;
	}

	/**
   * リカバリーの計算
   * 計算 = ( 基礎 + 加算 ) + ( 基礎 + 加算 ) * 乗算
   * @param preAttributes attribute parameter of pre-multiply value
   * @param postAttributes attribute parameter of post-multiply value
	 */
	float CalcRecuperative(Attributes preAttributes, Attributes postAttributes)
	{
		float calcResult = 0;
		float start = this[Attr.Type.RP].Value + preAttributes[Attr.Type.RP].Value;

		calcResult = start;
		calcResult += start * postAttributes[Attr.Type.RP].Value;

		return calcResult;
	}

	/**
   * アビリティ文字列定義
   * @param attributes アビリティ
   * @param attrNameText アビリティの名前
   * @param attrValueText アビリティの値
	 */
	public static void GetAttributesString(Attributes attributes, out string attrNameText, out string attrValueText)
	{
		string attrName = string.Empty;
		string attrValue = string.Empty;
		// A null set yields two empty strings. Names and values are collected independently and
		// each is skipped when empty, so the two texts can have different line counts.
		if (attributes != null)
		{
			string text;

			foreach (Attr attr in attributes)
			{
				text = attr.GetNameString();
				if (!string.IsNullOrEmpty(text))
				{	attrName += text;
					attrName += '\n'; }

				text = attr.GetValueString();
				if (!string.IsNullOrEmpty(text))
				{	attrValue += text;
					attrValue += '\n'; }
			}
		}
		// Only the trailing newline after the last added line is removed, so names A, B and C give
		// "A\nB\nC".
		attrNameText = attrName.TrimEnd('\n');
		attrValueText = attrValue.TrimEnd('\n');
	}

	public static void GetAttributesString(Attr[] attributes, out string attrNameText, out string attrValueText)
	{
		string attrName  = string.Empty;
		string attrValue = string.Empty;
		if (attributes != null)
		{
			string text;

			foreach (Attr attr in attributes)
			{
				text = attr.GetNameString();
				if (!string.IsNullOrEmpty(text))
				{	attrName += text;
					attrName += '\n'; }

				text = attr.GetValueString();
				if (!string.IsNullOrEmpty(text))
				{	attrValue += text;
					attrValue += '\n'; }
			}
		}
		attrNameText  = attrName.TrimEnd('\n');
		attrValueText = attrValue.TrimEnd('\n');
	}

	public static void GetAttributesString(List<Attr> attributes, out string attrNameText, out string attrValueText)
	{
		// The list is converted to an array and handed to the array overload, so both overloads
		// produce the same text for the same entries.
		GetAttributesString(attributes.ToArray(), out attrNameText, out attrValueText);
	}



	/**
	   * Element + Element
	   * @param c1 Op.1
	   * @param c2 Op.2
	   * @return 加算したElementの返却
	 */
	public static Attributes operator +(Attributes c1, Attributes c2)
	{
		Attributes result = new Attributes();

		// Slots are summed by index over all six positions into a new object, leaving both
		// operands unchanged. Both operands must have at least six slots.
		for (int i = 0; i < 6; ++i)
		{
			result.m_attrs[i].Value = c1.m_attrs[i].Value + c2.m_attrs[i].Value;
		}

		return result;
	}
}
