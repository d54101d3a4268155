/*
 * Keeps game-wide tuning values as mutable static fields, so any code can read them and also
 * reassign them at run time.
 */
using UnityEngine;

/**
 * 任意のデータ一元管理
 */
public static class SystemConfigure
{
	/// 地面用レイヤー
	public static int STATIC_LAYER;

	/// <summary>
	/// This is a field rather than a const, so assignments elsewhere replace this starting value.
	/// </summary>
	public static float FIXED_TIMESTEP = 0.05f;

	/// 復活に必要なコイン数
	public static int RESURRECTION_COST = 2;

	/// Alienのオーガン一個あたりのコイン数
	public static int COIN_PER_ALIENS_ORGAN = 2;

	public static int PAY_HOUR = 2;
	public static int PAY_PER_HOUR = 100;


	public static int DAILY_BONUS_DAY_1_COIN = 500;
	public static int DAILY_BONUS_DAY_2_BUCK = 10;
	/// <summary>
	/// The item identifiers are plain strings, and this class does not check them.
	/// </summary>
	public static string DAILY_BONUS_DAY_3_ITEM = "AHD20005";
	public static string DAILY_BONUS_DAY_4_ITEM = "AUP20005";
	public static string DAILY_BONUS_DAY_5_ITEM = "ALO20005";
}
