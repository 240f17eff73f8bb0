// Stand-in for Functional.Option's Option<T>: a value that may be absent.
namespace Functional.Option
{
    public struct Option<T>
    {
        readonly T _value;

        Option(T value)
        {
            _value = value;
            HasValue = true;
        }

        public static Option<T> None => default(Option<T>);

        public bool HasValue { get; }

        public T Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new System.InvalidOperationException("Option has no value.");
                }
                return _value;
            }
        }

        public T ValueOr(T alternative)
        {
            return HasValue ? _value : alternative;
        }

        public static implicit operator Option<T>(T value)
        {
            return value == null ? None : new Option<T>(value);
        }

        public static implicit operator Option<T>(OptionNone none)
        {
            return None;
        }

        /// <summary>
        /// The result of some(value) when there is a value, else of none().
        /// </summary>
        public TResult Match<TResult>(System.Func<TResult> none, System.Func<T, TResult> some)
        {
            return HasValue ? some(_value) : none();
        }

        public void Match(System.Action none, System.Action<T> some)
        {
            if (HasValue)
            {
                some(_value);
            }
            else
            {
                none();
            }
        }
    }
}
