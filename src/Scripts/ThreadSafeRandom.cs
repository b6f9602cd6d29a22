/*
 * Serves random numbers from one shared Random and locks it on every call, so threads can draw
 * from it concurrently.
 */
using System;

public class ThreadSafeRandom {
	
    private static readonly Random _global = new Random();
	
	public ThreadSafeRandom() { }
	
    public static float Next() {
		
		lock(_global) { // synchronize
			return (float)_global.NextDouble();
		}
    }
	
	public static float RandomRange(float minVal, float maxVal) {
		
		lock(_global) { // synchronize
			return minVal + (maxVal - minVal) * (float)_global.NextDouble();
		}
	}
	
	public static int RandomRange(int minVal, int maxVal) {
		
		lock(_global) { // synchronize
			// maxVal is exclusive, so RandomRange(1, 4) returns 1, 2 or 3.
			return _global.Next(minVal, maxVal);
		}
	}
}
