/*
 * Holds one lazily created instance and a shared System.Random used for integer draws.
 */
using System;

public class Utils
{

    private Utils()
    {

    }

    private static volatile Utils Instance = null;
    private static Object Lock = new Object();
    private static Random Rand = new Random();

    /// <summary>
    /// The null check is repeated inside the lock, so a thread that waited for the lock does not
    /// create a second instance.
    /// </summary>
    public static Utils GetInstance()
    {
        if (Instance == null)
        {
            lock (Lock) {
                if (Instance == null) {
                    Instance = new Utils();
                }
            }
        }

        return Instance;      
    }

    // Get random num
    public static int GetRand() {
        return Rand.Next();
    }
    
}
