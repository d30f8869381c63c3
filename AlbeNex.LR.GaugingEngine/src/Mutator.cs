using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Fixes the mutated type to ITarget so target mutators share one base and one PreserveSource
    /// rule.
    /// </summary>
    internal abstract class TargetMutatorBase : MutatorBase<ITarget>
    {
        protected TargetMutatorBase(bool preserveSource) : base(preserveSource)
        {
        }
    }
    /// <summary>
    /// Represents a mutator used to mutate an object of <see cref="Type"/> <see cref="T"/>.  Implementers use this to
    /// mutate/manipulate the targets prior to passing it to the Gauging Engine.
    /// </summary>
    /// <typeparam name="T"></typeparam>
#pragma warning disable CS0693
    internal abstract class MutatorBase<T> : IMutator<T> where T : ICloneable
#pragma warning restore CS0693
    {
        /// <summary>
        /// Number of objects mutated, this keeps track of the number of mutations for reporting purposes.
        /// </summary>
        protected int _numObjectsMutated;

        /// <summary>
        /// Determines if the mutator can successfully mutate the given object.
        /// </summary>
        /// <param name="f">The object.</param>
        /// <returns><c>true</c> if the object can be mutated, <c>false</c> otherwise.</returns>
        public abstract bool CanMutate(T f);

        /// <summary>
        /// Mutates the specified object.
        /// </summary>
        /// <param name="f">The target.</param>
        /// <returns>The mutated object.</returns>
        public abstract T Mutate(T f);

        /// <summary>
        /// Gets or sets a value indicating whether to preserve the source (mutate on a copy) of 
        /// the object.
        /// </summary>
        /// <value><c>true</c> to not destroy the source (souce is preserved); otherwise, <c>false</c>.</value>
        public bool PreserveSource { get; set; }

        /// <summary>
        /// Human readable message that gives information on what the mutator did.
        /// (i.e. I removed two targets)
        /// </summary>
        public virtual string OutputMessage { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MutatorBase{T}" /> class.
        /// </summary>
        protected MutatorBase()
        {
            // Defaults to working on a clone, so callers' objects are untouched unless a derived
            // class says otherwise.
            PreserveSource = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MutatorBase{T}" /> class.
        /// </summary>
        /// <param name="preserveSource">if set to <c>true</c> [preserve source].</param>
        protected MutatorBase(bool preserveSource)
        {
            PreserveSource = preserveSource;
        }

        /// <summary>
        /// Batch mutates the specified objects.
        /// </summary>
        /// <param name="targets">The objects.</param>
        /// <returns>Mutated objects.</returns>
        /// <remarks>Optionally overridden method.</remarks>
        public virtual IEnumerable<T> Mutate(IEnumerable<T> targets)
        {
            // The result is lazy: nothing is mutated, and _numObjectsMutated does not change,
            // until the sequence is enumerated, and each enumeration mutates again.
            return targets.Select(t => Mutate(t));
        }

        /// <summary>
        /// Resets any internal mutator state (e.g. reset combiner aggregator)
        /// </summary>
        /// <remarks>Optionally overridden method.</remarks>
        public virtual void Reset()
        {
            // Derived mutators that keep more state must call this base version so the count used
            // by OutputMessage restarts at zero.
            _numObjectsMutated = 0;
        }
    }

    /// <summary>
    /// A mutator chain class that allows you to
    /// daisy chain a bunch of transformations on a target.
    /// </summary>
    /// a.Mutate(b.Mutate(c.Mutate(d)));
    /// <typeparam name="T"></typeparam>
    internal class MutatorChain<T> : MutatorBase<T> where T : ICloneable
    {
        /// <summary>
        /// Gets the mutators.
        /// </summary>
        public List<IMutator<T>> Mutators { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MutatorChain{T}"/> class.
        /// </summary>
        public MutatorChain()
        {
            Mutators = new List<IMutator<T>>();
        }

        /// <summary>
        /// Adds the specified mutator.
        /// </summary>
        /// <param name="m">The mutator.</param>
        public void Add(IMutator<T> m)
        {
            Mutators.Add(m);
        }

        /// <summary>
        /// Determines if the mutator can successfully mutate the given object.
        /// </summary>
        /// <param name="t">The object.</param>
        /// <returns><c>true</c> if the object can be mutated, <c>false</c> otherwise.</returns>
        public override bool CanMutate(T t)
        {
            foreach (IMutator<T> m in Mutators)
            {
                // One mutator that refuses the object makes the whole chain refuse it, even though
                // later mutators would see a changed object.
                if (!m.CanMutate(t))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Human readable message that gives information on what the mutator did.
        /// (i.e. I removed two targets)
        /// </summary>
        public override string OutputMessage
        {
            get
            {
                // The seed is empty, so the result starts with a newline; with no mutators it is
                // the empty string.
                return Mutators.Select(x => x.OutputMessage).Aggregate("", (working, next) => working + "\n" + next);
            }
            // The chain's message is always built from its members, so assigning it is rejected.
            protected set { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Mutate the object through the chain of mutators
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override T Mutate(T t)
        {
            foreach (IMutator<T> m in Mutators)
            {
                // Order matters: each mutator receives the previous one's output, including a null
                // if one refused the object.
                t = m.Mutate(t);
            }
            return t;
        }

        /// <summary>
        /// Batch mutates the specified objects.
        /// </summary>
        /// <param name="targets">The objects.</param>
        /// <returns>Mutated objects.</returns>
        /// <remarks>Optionally overridden method.</remarks>
        public override IEnumerable<T> Mutate(IEnumerable<T> targets)
        {
            IEnumerable<T> workingCopy = targets;
            foreach(IMutator<T> m in Mutators)
            {
                // Each stage receives the whole sequence, so order-changing or combining mutators
                // such as the aggregator see every target at once.
                workingCopy = m.Mutate(workingCopy);
            }
            return workingCopy;
        }

        /// <summary>
        /// Resets the chain and every mutator in it.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            foreach (IMutator<T> m in Mutators)
            {
                m.Reset();
            }
        }

    }
}
