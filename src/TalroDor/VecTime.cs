/*
 * Timer that holds from and target values of any type, plus a min and max. FromToValue starts it,
 * and UpdateMe counts elapsed time until it passes inTime, then fires TimeEndDo once and clears
 * it. It does not blend values itself: Rate gives the eased progress through GD.GetInterRate with
 * interType, for callers to apply to From and Target. UpdateMe must be called every frame.
 */
using UnityEngine;

namespace TalroDor {
	public class VecTime<T> {
		
		public delegate void TimeEndHandler();
		
		private int interType;
		
		private T target;
		private T from;
		private T min;
		private T max;
		
		private float nTime;
		private float inTime;
		private float rate;
		
		private bool flagTimeUpdate;
		
		public TimeEndHandler TimeEndDo;
		
		public VecTime ( T now, T minValue, T maxValue, int intType) {
			from = now;
			target = now;
			min = minValue;
			max = maxValue;
			nTime = 0;
			inTime = 0;
			rate = 0;
			interType = intType;
			flagTimeUpdate = false;
		}
		
		public VecTime (T now, int intType) {
			from = now;
			target = now;
			// Without bounds, min and max start at the current value.
			min = now;
			max = now;
			nTime = 0;
			inTime = 0;
			rate = 0;
			interType = intType;
			flagTimeUpdate = false;
		}
		
		public int InterType {
			get {
				return interType;
			}
		}
		
		public void SetMinMax(T minValue, T maxValue) {
			this.min = minValue;
			this.max = maxValue;
		}
		
		public bool FlagInTime {
			get {
				return flagTimeUpdate;
			}
		}
		
		public T From {
			get {
				return from;
			}
			set {
				from = value;
			}
		}
		
		public T Target {
			get {
				return target;
			}
		}
		
		/// <summary>
		/// A time of zero or less snaps both ends to tv and ends any running change. The flag is
		/// still set, so the next UpdateMe ends it and fires TimeEndDo.
		/// </summary>
		public void FromToValue(T fv, T tv, float time) {
			flagTimeUpdate = true;
			if (time > 0f) {
				nTime = 0f;
				inTime = time;
			
				from = fv;
				target = tv;
			} else {
				nTime = 0f;
				inTime = 0f;
				from = tv;
				target = tv;
			}
			
		}
		
		public float Rate {
			get {
				return GD.GetInterRate(nTime, inTime, interType);
			}
		}
		
		public void UpdateMe() {
			if (flagTimeUpdate) {
				nTime += Time.deltaTime;
				// Ends once elapsed time exceeds inTime; with inTime 0 that is the first update.
				if (nTime > inTime) {
					flagTimeUpdate = false;
					if (TimeEndDo != null) {
						TimeEndDo();
						// Cleared after the call so the handler runs once; it must be set again
						// for each change.
						TimeEndDo = null;
					}
				}
			}
		}
	}
}
