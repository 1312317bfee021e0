/*
 * Models a conjoint design as nested collections: ConjointDesign maps an int key to a
 * ConjointDesignVersion, a version lists ConjointTask objects, a task lists ConjointConcept
 * objects, and a concept wraps one double per attribute. Concepts and tasks come only from the
 * static Create factories or from Empty, since their constructors are protected. A task's
 * NumAttributes reads only its first concept, so it assumes all of its concepts have the same
 * length.
 */
using System;
using System.Collections.Generic;

namespace BRASATEC.Data
{
    public class ConjointConcept
    {
        /// <summary>
        /// Set by a Create factory; only a derived class could leave it null, and then
        /// NumAttributes reports 0.
        /// </summary>
        private double[] _design = null;

        public int NumAttributes
        {
            get
            {
                if(_design == null)
                    return 0;
                else
                    return _design.Length;
            }
        }

        public double this[int idx]
        {
            get
            {
                return _design[idx];
            }
            set
            {
                _design[idx] = value;
            }
        }

        public IEnumerable<double> Attributes => _design;

        protected ConjointConcept()
        {
        }

        /// <summary>
        /// Keeps the caller's array itself, not a copy, so writes through the indexer and writes to
        /// the array are seen by both.
        /// </summary>
        public static ConjointConcept Create(double[] adDesign)
        {
            return new ConjointConcept { _design = adDesign };
        }

        public static ConjointConcept Create(int iNumAttributes)
        {
            return new ConjointConcept { _design = new double[iNumAttributes] };
        }
    }

    public class ConjointTask : List<ConjointConcept>
    {
        public int NumConcepts
        {
            get
            {
                return this.Count;
            }
        }

        public int NumAttributes
        {
            get
            {
                if (this.Count == 0)
                    return 0;
                else
                    return this[0].NumAttributes;
            }
        }

        /// <summary>
        /// this[concept] picks the concept from the list and [att] reads its attribute, so this[1,
        /// 2] is attribute 2 of the second concept.
        /// </summary>
        public double this[int concept, int att]
        {
            get
            {
                return this[concept][att];
            }
            set
            {
                this[concept][att] = value;
            }
        }

        public IEnumerable<ConjointConcept> Concepts
        {
            get { return this; }
        }

        /// <summary>
        /// True as soon as one concept has every attribute equal to 0; e.g. concepts {1, 0} and {0,
        /// 0} give true at the second. A concept with no attributes also counts, because bNone
        /// starts true, and a task with no concepts gives false.
        /// </summary>
        public bool IsNonePresent
        {
            get
            {
                foreach (ConjointConcept con in this)
                {
                    bool bNone = true;

                    foreach (double a in con.Attributes)
                    {
                        bNone &= (a == 0);
                    }

                    if (bNone)
                        return true;
                }

                return false;
            }
        }

        protected ConjointTask() : base()
        {
        }

        /// <summary>
        /// Each concept gets a fresh zeroed array, so a new task with at least one concept reports
        /// IsNonePresent true until values are set.
        /// </summary>
        public static ConjointTask Create(int iNumConcepts, int iNumAttributes)
        {
            ConjointTask task = new ConjointTask();

            for (int i = 0; i < iNumConcepts; ++i)
            {
                task.Add(ConjointConcept.Create(iNumAttributes));
            }

            return task;
        }

        public static ConjointTask Empty
        {
            get
            {
                return new ConjointTask();
            }
        }
    }

    public class ConjointDesignVersion : List<ConjointTask>
    {
        public int Version { get; set; }

        public int NumTasks
        {
            get
            {
                return Count;
            }
        }

        public IEnumerable<ConjointTask> Tasks
        {
            get { return this; }
        }
    }

    public class ConjointDesign : Dictionary<int, ConjointDesignVersion>
    {
        public IEnumerable<ConjointDesignVersion> Versions
        {
            get { return this.Values; }
        }
    }
}
