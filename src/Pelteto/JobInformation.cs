/*
 * Serializable groups of UI fields for the job-change screen and each job's starting stats, plus a
 * static class holding one localization text id.
 */
using UnityEngine;
using System;


namespace Pelteto
{
// 직업 변경 UI 객체
[System.Serializable]
public struct JobChangeObject
{
	public GUIJobIcon[] job;
	public GUIJobInfo info;
	public UISprite[] arrows;
	public UIToggle[] focuses;
	public UIButton changeButton;
	public UIButton previewButton;
}

// 직업 초기 상태 정보
[System.Serializable]
public struct JobInitializeState
{
	public int attackLevel;
	public int defenceLevel;
	public int complexityLevel;
	public string description;
}

public static class L10nDef
{
	public const string reflectDamage	= "txt_effect_reflect_damage_1";
}

}
