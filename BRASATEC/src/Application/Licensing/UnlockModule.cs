/*
 * Builds and checks 12-integer keys for three chained stages: client A, server A, then client B.
 * Each stage uses its own row of four primes set through SetPrimes. Client A is seeded from the
 * clock, and each later stage is seeded from slot 10 of the previous stage's stored key. Because
 * each stage needs the one before it, the stages must run in order on the same instance.
 */
using System;

namespace BRASATEC.Application.Licensing
{
    public class UnlockModule
    {
        private const int LOCKNUM = 4;
        private CStyleRand rand = new CStyleRand();
        private int[,] aaiPrimes = new int[3, 4];
        /// <summary>
        /// Each stored key is written by both the generate and the verify method of its stage, and
        /// the next stage reads its slot 10 as a seed.
        /// </summary>
        private int[] aiClientUnlockAKey = new int[12];
        private int[] aiServerUnlockAKey = new int[12];
        private int[] aiClientUnlockBKey = new int[12];

        public UnlockModule()
        {
            Init();
        }

        /// <summary>
        /// The constructor calls this, and calling it again also clears the primes, so SetPrimes is
        /// needed again.
        /// </summary>
        public void Init()
        {
            aaiPrimes.InitializeZero();
            aiClientUnlockAKey.InitializeZero();
            aiServerUnlockAKey.InitializeZero();
            aiClientUnlockBKey.InitializeZero();
        }

        public void SetPrimes(int[,] aaiPrimes)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    this.aaiPrimes[i, j] = aaiPrimes[i, j];
                }
            }
        }

        /// <summary>
        /// Seed 0 makes GenerateRandoms use the clock, so every call gives a new key. The key is
        /// kept for the server stage, and aiKey receives a separate copy.
        /// </summary>
        public void GenerateClientUnlockAKey(ref int[] aiKey)
        {
            int[] newRandom = new int[4];

            GenerateRandoms(0, ref newRandom);

            int[] p = new int[4];

            p[0] = aaiPrimes[0, 0];
            p[1] = aaiPrimes[0, 1];
            p[2] = aaiPrimes[0, 2];
            p[3] = aaiPrimes[0, 3];

            GenerateKey(p, newRandom, ref aiClientUnlockAKey);

            aiKey = new int[12];

            aiClientUnlockAKey.CopyTo(aiKey, 0);
        }
        
        public bool VerifyClientUnlockAKey(int[] aiKey)
        {
            // The incoming key replaces the stored one even when the check fails, and it then
            // seeds the server stage. A key longer than 12 elements makes CopyTo throw.
            aiKey.CopyTo(aiClientUnlockAKey, 0);

            int[] oldRandom = new int[4];

            // Slots 2, 5, 8 and 11 carry randoms 0 to 3, so the key can be rebuilt without knowing
            // its seed.
            oldRandom[0] = aiClientUnlockAKey[2];
            oldRandom[1] = aiClientUnlockAKey[5];
            oldRandom[2] = aiClientUnlockAKey[8];
            oldRandom[3] = aiClientUnlockAKey[11];

            int[] p = new int[4];

            p[0] = aaiPrimes[0, 0];
            p[1] = aaiPrimes[0, 1];
            p[2] = aaiPrimes[0, 2];
            p[3] = aaiPrimes[0, 3];

            int[] aiNewKey = new int[12];

            GenerateKey(p, oldRandom, ref aiNewKey);

            for (int i = 0; i < 12; ++i)
            {
                if (aiNewKey[i] != aiClientUnlockAKey[i])
                {
                    return false;
                }
            }
             
            return true;
        }

        public void GenerateServerUnlockAKey(ref int[] aiKey)
        {
            int[] newRandom = new int[4];

            GenerateRandoms(aiClientUnlockAKey[10], ref newRandom);

            int[] p = new int[4];

            p[0] = aaiPrimes[1, 0];
            p[1] = aaiPrimes[1, 1];
            p[2] = aaiPrimes[1, 2];
            p[3] = aaiPrimes[1, 3];

            GenerateKey(p, newRandom, ref aiServerUnlockAKey);

            aiKey = new int[12];

            aiServerUnlockAKey.CopyTo(aiKey, 0);
        }

        public bool VerifyServerUnlockAKey(int[] aiKey)
        {
            aiKey.CopyTo(aiServerUnlockAKey, 0);

            int[] newRandom = new int[4];

            // The randoms are derived again from the stored client key rather than read from
            // aiKey, so a client A method must have run first on this instance.
            GenerateRandoms(aiClientUnlockAKey[10], ref newRandom);

            int[] p = new int[4];

            p[0] = aaiPrimes[1, 0];
            p[1] = aaiPrimes[1, 1];
            p[2] = aaiPrimes[1, 2];
            p[3] = aaiPrimes[1, 3];

            int[] aiNewKey = new int[12];

            GenerateKey(p, newRandom, ref aiNewKey);

            for (int i = 0; i < 12; ++i)
            {
                if (aiNewKey[i] != aiServerUnlockAKey[i])
                {
                    return false;
                }
            }
             
            return true;
        }

        public void GenerateClientUnlockBKey(ref int[] aiKey)
        {
            int[] newRandom = new int[4];
       
            GenerateRandoms(aiServerUnlockAKey[10], ref newRandom);
    
            int[] p = new int[4];

            p[0] = aaiPrimes[2, 0];
            p[1] = aaiPrimes[2, 1];
            p[2] = aaiPrimes[2, 2];
            p[3] = aaiPrimes[2, 3];

            GenerateKey(p, newRandom, ref aiClientUnlockBKey);

            aiKey = new int[12];

            aiClientUnlockBKey.CopyTo(aiKey, 0);
        }

        public bool VerifyClientUnlockBKey(int[] aiKey)
        {
            aiKey.CopyTo( aiClientUnlockBKey, 0);

            int[] newRandom = new int[4];
       
            GenerateRandoms(aiServerUnlockAKey[10], ref newRandom);
    
            int[] p = new int[4];

            p[0] = aaiPrimes[2, 0];
            p[1] = aaiPrimes[2, 1];
            p[2] = aaiPrimes[2, 2];
            p[3] = aaiPrimes[2, 3];

            int[] aiNewKey = new int[12];

            GenerateKey(p, newRandom, ref aiNewKey);

            for (int i = 0; i < 12; ++i)
            {
                if (aiNewKey[i] != aiClientUnlockBKey[i])
                {
                    return false;
                }
            }
             
            return true;
        }

        /// <summary>
        /// For a nonzero seed the result is deterministic, with each value in 0..32767. r[3] is the
        /// 12th output and r[2] the 164th. After reseeding with r[3], r[1] is the 20th output.
        /// After reseeding with r[3]+r[2]+r[1]+17, r[0] is the 24th.
        /// </summary>
        private void GenerateRandoms(int iSeed, ref int[] aiRandoms)
        {
            // Generate User Second Seed
            if (iSeed == 0)
            {
                iSeed = Convert.ToInt32(DateTime.Now.Ticks % int.MaxValue);
            }
            rand.Seed(iSeed);

            // Follow Static Rules
            for (int i = 0; i < 11; ++i)
            {
                rand.Rand();
            }

            aiRandoms[3] = rand.Rand();

            for (int i = 0; i < 151; ++i)
            {
                rand.Rand();
            }

            aiRandoms[2] = rand.Rand();

            rand.Seed(aiRandoms[3]);

            for (int i = 0; i < 19; ++i)
            {
                rand.Rand();
            }

            aiRandoms[1] = rand.Rand();

            rand.Seed(aiRandoms[3]+aiRandoms[2]+aiRandoms[1]+17);

            for (int i = 0; i < 23; ++i)
            {
                rand.Rand();
            }

            aiRandoms[0] = rand.Rand();

            // r[0] must differ from r[1] because GenerateKey divides by r[1] - r[0].
            while (aiRandoms[0] == aiRandoms[1])
            {
                aiRandoms[0] = rand.Rand();
            }
        }

        /// <summary>
        /// Primes go in slots 0, 3, 6 and 9, randoms in slots 2, 5, 8 and 11, and check values in
        /// slots 1, 4, 7 and 10. Example with primes {2,3,5,7} and randoms {10,20,30,40}: slot 1 =
        /// 70+100+90+80+20323 = 20663; slot 4 = 17*(40-30)+23747 = 23917; slot 7 =
        /// |((23917+100)%10)*5-19991| = 19956; slot 10 = (100+17+20663+23917+19956)*2053 =
        /// 132732609.
        /// </summary>
        private void GenerateKey(int[] aiPrimes, int[] aiRandoms, ref int[] aiKey)
        {
            aiKey[0] = aiPrimes[0];

            int iTemp = 0;
            for (int i = 0; i < 4; ++i)
            {
                iTemp += aiPrimes[4 - i - 1] * aiRandoms[i];
            }
            iTemp += 20323;

            aiKey[1] = Math.Abs(iTemp);

            aiKey[2] = aiRandoms[0];

            aiKey[3] = aiPrimes[1];

            iTemp = 0;
            for (int i = 0; i < 4; ++i)
            {
                iTemp += aiPrimes[i];
            }
            iTemp *= aiRandoms[3] - aiRandoms[2];
            iTemp += 23747;

            aiKey[4] = Math.Abs(iTemp);

            aiKey[5] = aiRandoms[1];

            aiKey[6] = aiPrimes[2];

            // iTemp is not reset here, so this sum continues from the slot 4 value as it was
            // before Math.Abs.
            for (int i = 0; i < 4; ++i)
            {
                iTemp += aiRandoms[i];
            }
            iTemp %= aiRandoms[1] - aiRandoms[0];
            iTemp *= aiPrimes[2];
            iTemp -= 19991;

            aiKey[7] = Math.Abs(iTemp);

            aiKey[8] = aiRandoms[2];

            aiKey[9] = aiPrimes[3];

            iTemp = 0;
            for (int i = 0; i < 4; ++i)
            {
                iTemp += aiRandoms[i];
                iTemp += aiPrimes[i];
            }
            iTemp += aiKey[1] + aiKey[4] + aiKey[7];
            iTemp *= 2053;

            // A nonzero slot 10 keeps the later stages from falling back to the clock seed in
            // GenerateRandoms.
            if (iTemp == 0)
            {
                iTemp = 2053;
            }

            aiKey[10] = Math.Abs(iTemp);

            aiKey[11] = aiRandoms[3];
        }

        /// <summary>
        /// Linear congruential generator: the state becomes state*214013+2531011 in uint
        /// arithmetic, and Rand returns bits 16 to 30, a value in 0..32767. Seed 1 gives 41 as the
        /// first output.
        /// </summary>
        private class CStyleRand
        {
            private uint uiCurSeed = 1;

            public void Seed(uint uiSeed)
            {
                uiCurSeed = uiSeed;
            }

            public void Seed(int iSeed)
            {
                // Reinterprets the bits, so a negative seed becomes a large unsigned value instead
                // of throwing.
                Seed(unchecked((uint)iSeed));
            }

            public int Rand()
            {
                uiCurSeed = uiCurSeed * 214013 + 2531011;
                return (int)(uiCurSeed >> 16) & 0x7fff;
            }
        }
    }
}
