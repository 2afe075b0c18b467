using System;
using UnityEngine;

public class Common
{

	//velocidad de los coches
	public const float cCoeficienteVelocidad = 2.0f;



	//ID dos achievements
	public const string IDAchievementIncrOwnedCars = "YOUR_ACHIEVEMENT_ID_OWNED_CARS";

	//incremental achievement - number of in-use weapons
	public const string IDAchievementIncrOwnedWeapons = "YOUR_ACHIEVEMENT_ID_OWNED_WEAPONS";

	//ID dos achievements de distancia total percorrida
	public const string AchievementIDTotalMeters1 = "YOUR_ACHIEVEMENT_ID_TOTAL_METERS_1";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueTotalMeters1 = 50000;
	
	//ID dos achievements de distancia total percorrida
	public const string AchievementIDTotalMeters2 = "YOUR_ACHIEVEMENT_ID_TOTAL_METERS_2";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueTotalMeters2 = 100000;
	
	//ID dos achievements de distancia total percorrida
	public const string AchievementIDTotalMeters3 = "YOUR_ACHIEVEMENT_ID_TOTAL_METERS_3";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueTotalMeters3 = 250000;
	
	//ID dos achievements de distancia total percorrida
	public const string AchievementIDTotalMeters4 = "YOUR_ACHIEVEMENT_ID_TOTAL_METERS_4";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueTotalMeters4 = 500000;
	
	//ID dos achievements de distancia total percorrida
	public const string AchievementIDTotalMeters5 = "YOUR_ACHIEVEMENT_ID_TOTAL_METERS_5";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueTotalMeters5 = 1000000;
	
	
	//ID dos achievements de maior distancia percorrida em uma corrida
	public const string AchievementIDMaxMeters1 = "YOUR_ACHIEVEMENT_ID_MAX_METERS_1";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueMaxMeters1 = 1000;
	
	//ID dos achievements de maior distancia percorrida em uma corrida
	public const string AchievementIDMaxMeters2 = "YOUR_ACHIEVEMENT_ID_MAX_METERS_2";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueMaxMeters2 = 2000;
	
	//ID dos achievements de maior distancia percorrida em uma corrida
	public const string AchievementIDMaxMeters3 = "YOUR_ACHIEVEMENT_ID_MAX_METERS_3";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueMaxMeters3 = 5000;
	
	//ID dos achievements de maior distancia percorrida em uma corrida
	public const string AchievementIDMaxMeters4 = "YOUR_ACHIEVEMENT_ID_MAX_METERS_4";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueMaxMeters4 = 7000;
	
	//ID dos achievements de maior distancia percorrida em uma corrida
	public const string AchievementIDMaxMeters5 = "YOUR_ACHIEVEMENT_ID_MAX_METERS_5";
	//quantidade de distancia necessaria para ganhar o achievement
	public const int AchievementValueMaxMeters5 = 10000;
	
	//ID dos achievements de total de zumbis mortos
	public const string AchievementIDTotalKills1 = "YOUR_ACHIEVEMENT_ID_TOTAL_KILLS_1";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueTotalKills1 = 500;
	
	//ID dos achievements de total de zumbis mortos
	public const string AchievementIDTotalKills2 = "YOUR_ACHIEVEMENT_ID_TOTAL_KILLS_2";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueTotalKills2 = 1000;
	
	//ID dos achievements de total de zumbis mortos
	public const string AchievementIDTotalKills3 = "YOUR_ACHIEVEMENT_ID_TOTAL_KILLS_3";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueTotalKills3 = 2500;
	
	//ID dos achievements de total de zumbis mortos
	public const string AchievementIDTotalKills4 = "YOUR_ACHIEVEMENT_ID_TOTAL_KILLS_4";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueTotalKills4 = 5000;
	
	//ID dos achievements de total de zumbis mortos
	public const string AchievementIDTotalKills5 = "YOUR_ACHIEVEMENT_ID_TOTAL_KILLS_5";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueTotalKills5 = 10000;
	
	//ID dos achievements de maximo de zumbis mortos em um run
	public const string AchievementIDMaxKills1 = "YOUR_ACHIEVEMENT_ID_MAX_KILLS_1";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueMaxKills1 = 25;
	
	//ID dos achievements de maximo de zumbis mortos em um run
	public const string AchievementIDMaxKills2 = "YOUR_ACHIEVEMENT_ID_MAX_KILLS_2";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueMaxKills2 = 50;
	
	//ID dos achievements de maximo de zumbis mortos em um run
	public const string AchievementIDMaxKills3 = "YOUR_ACHIEVEMENT_ID_MAX_KILLS_3";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueMaxKills3 = 100;
	
	//ID dos achievements de maximo de zumbis mortos em um run
	public const string AchievementIDMaxKills4 = "YOUR_ACHIEVEMENT_ID_MAX_KILLS_4";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueMaxKills4 = 250;
	
	//ID dos achievements de maximo de zumbis mortos em um run
	public const string AchievementIDMaxKills5 = "YOUR_ACHIEVEMENT_ID_MAX_KILLS_5";
	//quantidade de zumbis necessario para ganhar o achievement
	public const int AchievementValueMaxKills5 = 500;
	
	//ID dos achievements incremental para total de colisoes
	public const string AchievementIDTotalCrashes = "YOUR_ACHIEVEMENT_ID_TOTAL_CRASHES";
	
	
	//ID dos achievements de maximo de score em um run
	public const string AchievementIDMaxScore1 = "YOUR_ACHIEVEMENT_ID_MAX_SCORE_1";
	//quantidade de score necessaria para ganhar o achievement
	public const int AchievementValueMaxScore1 = 10000;
	
	//ID dos achievements de maximo de score em um run
	public const string AchievementIDMaxScore2 = "YOUR_ACHIEVEMENT_ID_MAX_SCORE_2";
	//quantidade de score necessaria para ganhar o achievement
	public const int AchievementValueMaxScore2 = 20000;
	
	//ID dos achievements de maximo de score em um run
	public const string AchievementIDMaxScore3 = "YOUR_ACHIEVEMENT_ID_MAX_SCORE_3";
	//quantidade de score necessaria para ganhar o achievement
	public const int AchievementValueMaxScore3 = 30000;
	
	//ID dos achievements de maximo de score em um run
	public const string AchievementIDMaxScore4 = "YOUR_ACHIEVEMENT_ID_MAX_SCORE_4";
	//quantidade de score necessaria para ganhar o achievement
	public const int AchievementValueMaxScore4 = 40000;
	
	//ID dos achievements de maximo de score em um run
	public const string AchievementIDMaxScore5 = "YOUR_ACHIEVEMENT_ID_MAX_SCORE_5";
	//quantidade de score necessaria para ganhar o achievement
	public const int AchievementValueMaxScore5 = 50000;
	
	//ID de achievements de quantidade de missoes completas
	public const string AchievementIDCompleteMission1 = "YOUR_ACHIEVEMENT_ID_COMPLETE_MISSION_1";
	public const string AchievementIDCompleteMission5 = "YOUR_ACHIEVEMENT_ID_COMPLETE_MISSION_5";
	public const string AchievementIDCompleteMission10 = "YOUR_ACHIEVEMENT_ID_COMPLETE_MISSION_10";
	public const string AchievementIDCompleteMission15 = "YOUR_ACHIEVEMENT_ID_COMPLETE_MISSION_15";
	public const string AchievementIDCompleteMissionAll = "YOUR_ACHIEVEMENT_ID_COMPLETE_MISSION_ALL";
	
 
    public const string urlRate = "https://play.google.com/store/apps/details?id=com.example.zombiedrive"; 
	
	public static string SplitStringLine(string theString, int lineLenght)
	{
		string[] words = theString.Split(' ');
		string returnString = string.Empty;
		string lineString = words[0];
		for(int i = 1; i < words.Length; i++)
		{
			if(lineString.Length + words[i].Length >= lineLenght)
			{
				lineString += "\n";
				returnString += lineString;
				lineString = words[i];
			}
			else
			{
				lineString += " " + words[i];
			}
		}
		returnString += lineString;
		return returnString;
	}
	
	public static int CountLines(string theString)
	{
		int lines = 1;
		foreach(char c in theString)
		{
			if(c == '\n')
				lines++;
		}
		return lines;
	}

	public static Color greenColor = new Color(0.62f, 0.78f, 0.47f, 1.0f);
	public static Color redColor = new Color(1f, 0.44f, 0f, 1.0f);

	public static string GetEnumDescription(Enum value)
	{
		System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString(Configuration.Instance.currentCulture));
		System.ComponentModel.DescriptionAttribute[] attributes = fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) as System.ComponentModel.DescriptionAttribute[];
		if (attributes != null && attributes.Length > 0)
			return attributes[0].Description;
		else
			return value.ToString(Configuration.Instance.currentCulture);
	}

}

public struct MissionData
{
	public bool isUnlocked { get { return stars >= 0; } }
	public int stars;
}
