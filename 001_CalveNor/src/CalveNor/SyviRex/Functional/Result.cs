/*
 * Holds either a value or a non-null Exception, told apart only by whether the error is null.
 * Values and exceptions convert implicitly into a Result. Converting back to TValue, directly or
 * through Data, throws InvalidOperationException in the error case, while Match hands each case to
 * its own callback.
 */
using System;

namespace CalveNor.SyviRex.Functional
{
    public readonly struct Result<TValue>
    {
        /// <summary>
        /// A default(Result&lt;TValue&gt;) has a null error and so counts as a success holding
        /// default(TValue).
        /// </summary>
        public bool IsError => this.Error != null;
        public bool IsSuccess => this.Error == null;

        public Exception Error => this.error;
        public bool IsFailure => IsError;

        /// <summary>
        /// The value; throws on the error case like the implicit conversion.
        /// </summary>
        public TValue Data => this;

        public static Result<TValue> Success(TValue value) => new Result<TValue>(value);
        public static Result<TValue> Failure(Exception error) => new Result<TValue>(error);

        /// <summary>
        /// This result's error as a result of another type.
        /// </summary>
        public Result<U> ForwardFailure<U>() => this.error;
        private readonly TValue value;
        /// <summary>
        /// Null only in the success case; ForwardFailure converts it through the Exception
        /// operator, so on a success it reaches the private constructor as null and
        /// ArgumentException is thrown.
        /// </summary>
        private readonly Exception error;
    
        public TResult Match<TResult>(Func<TValue, TResult> success, Func<Exception, TResult> failure)
        {
            if (this.Error == null)
            {
                return success(this.value);
            }

            return failure(this.error);
        }
    
        public static implicit operator Result<TValue>(TValue value) => new Result<TValue>(value);
        public static implicit operator Result<TValue>(Exception error) => new Result<TValue>(error);
        
        public static implicit operator TValue(Result<TValue> result) => result.Error == null 
            ? result.value 
            : throw new InvalidOperationException("Attempted to extract value from a Result which was of case 'Error'");
        
        private Result(TValue value) {
            this.value = value;
            this.error = default;
        }
    
        private Result(Exception error) {
            this.error = error ?? throw new ArgumentException("Null is an invalid 'Error' case value");
            this.value = default;
        }
    }

    public static class Result
    {
        public static Exception Error(string message) => new Exception(message);
    }
}
