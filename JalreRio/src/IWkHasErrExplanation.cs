using System;


namespace JalreRio {


	/// <summary>
	/// typemapper for errors
	/// </summary>
	public interface IWkHasErrExplanation {

		/// <summary>
		/// Implementations decide which codes count as errors. GetErrText maps the same codes to
		/// text.
		/// </summary>
		bool IsError( int err );

		string GetErrText( int err);

        Exception LastException { get; }

    }


}
