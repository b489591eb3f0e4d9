/*
 * Works out a light level, a second light value and a fog color for the current in-game time,
 * blending between per-hour table entries. InitMe must run first: it loads a texture and fills
 * three 24-entry tables indexed by hour. UpdateMe reads the clock from OGameClockV2 and blends
 * between the current hour's entry and the next hour's, wrapping from 23 to 0, and also stores the
 * time of day as a fraction of a day. Results are read through static properties.
 */
using UnityEngine;

namespace TalroDor{
	/// <summary>
	/// Groups three color vectors; the shown code builds one instance, all zeros.
	/// </summary>
	internal class OThreeColor{
		public Vector3 AmbiColor = Vector3.zero;
		public Vector3 LightColor = Vector3.zero;
		public Vector3 DarkColor = Vector3.zero;
		
		public OThreeColor( Vector3 ambi, Vector3 light, Vector3 dark ){
			AmbiColor = ambi;
			LightColor = light;
			DarkColor = dark;
		}
		
	}
	
	
	
	internal static class OThreeColorCircle{
		private static OThreeColor nowColor;
		private static float lightDestiny;
		public static float LightDestiny{
			get{
				return lightDestiny;
			}
		}
		private static float ilightDestiny;
		public static float ILightDestiny{
			get{
				return ilightDestiny;
			}
		}
		
		private static OThreeColor[] ColorData;
		private static Vector4 fogColor;
		public static Vector4 FogColor{
			get{
				return fogColor;
			}
		}
		
		/// <summary>
		/// Each of these tables has 24 entries, one per hour from 0 to 23.
		/// </summary>
		private static Vector4[] fogColorList;
		//朝夕色狹
		private static float[] lightList;
		private static float[] IlightList;
		
		public static Texture2D LightTexture;
		
		/// <summary>
		/// Without this call the tables are null and UpdateMe throws.
		/// </summary>
		public static void InitMe(){
			LightTexture = (Texture2D)Resources.Load("ThreeLight");
			nowColor = new OThreeColor( Vector3.zero, Vector3.zero, Vector3.zero );
			
			lightList = new float[ 24 ];
			IlightList = new float[ 24 ];
			fogColorList = new Vector4[ 24 ];
			// The light values rise from 0.1 at hour 0 to 1 for hours 10 to 14, then fall back to
			// 0.1 at hour 23.
			lightList[0] = 0.1f;
			IlightList[0] = 1f;
			fogColorList[0] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[1] = 0.15f;
			IlightList[1] = 1;
			fogColorList[1] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[2] = 0.2f;
			IlightList[2] = 1;
			fogColorList[2] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[3] = 0.25f;
			IlightList[3] = 1;
			fogColorList[3] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[4] = 0.3f;
			IlightList[4] = 1;
			fogColorList[4] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[5] = 0.4f;
			IlightList[5] = 1;
			fogColorList[5] = new Vector4( 0.149f,0.051f,0.062f, 260f );
			lightList[6] = 0.6f;
			IlightList[6] = 1;
			fogColorList[6] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[7] = 0.8f;
			IlightList[7] = 1;
			fogColorList[7] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[8] = 0.9f;
			IlightList[8] = 1;
			fogColorList[8] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[9] = 0.95f;
			IlightList[9] = 1;	
			fogColorList[9] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[10] = 1f;
			IlightList[10] = 1;	
			fogColorList[10] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[11] = 1f;
			IlightList[11] = 1;	
			fogColorList[11] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[12] = 1f;
			IlightList[12] = 1;	
			fogColorList[12] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[13] = 1f;
			IlightList[13] = 1;	
			fogColorList[13] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[14] = 1f;
			IlightList[14] = 1;	
			fogColorList[14] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[15] = 0.95f;
			IlightList[15] = 1;	
			fogColorList[15] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[16] = 0.9f;
			IlightList[16] = 1;	
			fogColorList[16] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[17] = 0.8f;
			IlightList[17] = 1;	
			fogColorList[17] = new Vector4( 0.415f, 0.137f, 0.15f, 260f );
			lightList[18] = 0.6f;
			IlightList[18] = 1;	
			fogColorList[18] = new Vector4( 0.333f, 0.0f, 0.415f, 260f );
			lightList[19] = 0.5f;
			IlightList[19] = 1;	
			fogColorList[19] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[20] = 0.4f;
			IlightList[20] = 1;	
			fogColorList[20] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[21] = 0.3f;
			IlightList[21] = 1;	
			fogColorList[21] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[22] = 0.2f;
			IlightList[22] = 1;	
			fogColorList[22] = new Vector4( 0f, 0f, 0.15f, 260f );
			lightList[23] = 0.1f;
			IlightList[23] = 1;	
			fogColorList[23] = new Vector4( 0f, 0f, 0.15f, 260f );
		}
		
		public static OThreeColor NowColors{
			get{
				return nowColor;
			}
		}
		
		public static float TimeValue;
		
		public static void UpdateMe(){
			
			int [] NowTime = OGameClockV2.NowTime;
			 
			// Element 3 is used as an hour from 0 to 23, and elements 4 and 5 as minutes and
			// seconds.
			int nowTime = NowTime[3];
			float light1 = lightList[ nowTime ];
			float ilight1 = IlightList[ nowTime ];
			Vector4 fogColor1 = fogColorList[ nowTime ];
			nowTime ++;
			// Hour 23 blends toward hour 0 so the values stay continuous across midnight.
			if( nowTime == 24 ){
				nowTime = 0;
			}
			float light2 = lightList[ nowTime ];
			float ilight2 = IlightList[ nowTime ];
			Vector4 fogColor2 = fogColorList[ nowTime ];
			// Fraction of the hour that has passed: 5:30:00 gives 0.5, so the light value is 0.4 ×
			// 0.5 + 0.6 × 0.5 = 0.5.
			float rate = ( (NowTime[4] * 60 + NowTime[5]) / 3600f );
			// Seconds since the start of the day times the constant: 12:00:00 is 43200 s, which
			// gives 0.5.
			TimeValue = ((NowTime[3] * 3600) + (NowTime[4] * 60) + NowTime[5])*0.0000115740740740741f;
			lightDestiny = light2 * rate + light1 * ( 1f - rate );
			ilightDestiny = ilight2 * rate + ilight1 * ( 1f - rate );
			
			fogColor = fogColor2 * rate + fogColor1 * ( 1f - rate );
			
			
		}
	}
}
