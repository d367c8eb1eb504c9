namespace BusinessLogik {
	/// <summary>
	/// Diese Klasse ist eine Zusammenfassung von Berechnungen. Da in der Praxis immer
	/// Double.Parse() und TryParse() vorkommen, kann man dei Berechnungen so deutlich
	/// verkürzen. Bei Erweiterung der Berechnungen sind noch die Operatorenüberladungen
	/// nötig (multiplizieren, dividieren, ...).
	/// </summary>
	public class Wk_double {
	/// <returns>
	/// Versucht, aus einem String einen Double zu erstellen. Ist dies nicht gelungen, so liefert
	/// die Funktion null.
	/// </returns>
	public static Wk_double Parse( string str) {
		double val;
		if ( string.IsNullOrEmpty(str))
			return null;
		// This uses the current culture, so "1,5" or "1.5" parses depending on the device locale.
		// Any text that does not parse gives null instead of an exception.
		if ( !double.TryParse(str, out val))
			return null;
		return Create(val);
	}

	public static Wk_double Create( double d) {
		return new Wk_double( d);
	}

	/// <returns>
	/// Der aktuelle Wert wird durch d geteilt.
	/// </returns>
	public Wk_double Div( double d) {
		// Division follows IEEE rules: dividing by 0 gives infinity or NaN and never throws.
		this.val /= d;
		// Each instance method changes this object and returns it, so calls can be chained, for
		// example Create(2).Mul(3).Add(1) gives 7.
		return this;
	}

	/// <returns>
	/// Der aktuelle Wert wird mit d multipliziert.
	/// </returns>
	public Wk_double Mul( double d) {
		this.val *= d;
		return this;
	}

	/// <returns>
	/// Der aktuelle Wert wird um d erweiteert.
	/// </returns>
	public Wk_double Add( double d) {
		this.val += d;
		return this;
	}

	/// <returns>
	/// Der aktuelle Wert wird negiert (Multiplikation mit -1).
	/// </returns>
	public Wk_double Minus() {
		this.val = -this.val;
		return this;
	}

	/// <returns>
	/// Der aktuelle Wert wird invertiert ( 1 durch Betrag) .
	/// </returns>
	public Wk_double Inv() {
		// A value of 0 gives positive or negative infinity here.
		this.val = 1.0/this.val;
		return this;
	}

	public static Wk_double operator + ( Wk_double d1, Wk_double d2) {
		// The operators work on a clone, so neither operand is changed, unlike the chained
		// methods.
		Wk_double dx = d1.Clone();
		dx.Add( d2.val);
		return dx;
	}

	public static Wk_double operator + ( Wk_double d1, double d2) {
		Wk_double dx = d1.Clone();
		dx.Add( d2);
		return dx;
	}

	public static Wk_double operator - ( Wk_double d1, Wk_double d2) {
		Wk_double dx = d1.Clone();
		dx.Add( -d2.val);
		return dx;
	}

	public static Wk_double operator - ( Wk_double d1, double d2) {
		Wk_double dx = d1.Clone();
		dx.Add( -d2);
		return dx;
	}

	public static Wk_double operator * ( Wk_double d1, Wk_double d2) {
		Wk_double dx = d1.Clone();
		dx.Mul( d2.val);
		return dx;
	}

	public static Wk_double operator * ( Wk_double d1, double d2) {
		Wk_double dx = d1.Clone();
		dx.Mul( d2);
		return dx;
	}

	public static Wk_double operator / ( Wk_double d1, Wk_double d2) {
		Wk_double dx = d1.Clone();
		dx.Div( d2.val);
		return dx;
	}

	public static Wk_double operator / ( Wk_double d1, double d2) {
		Wk_double dx = d1.Clone();
		dx.Div( d2);
		return dx;
	}

	/// <returns>
	/// Das dargestellte Objekt vom Typ Wk_Double kopieren. Die entstandene Kopie ist eigenständig
	/// und hat nichts mehr mit dem Original zu tun.
	/// </returns>
	public Wk_double Clone() {
		return Create( this.val);
	}

	/// <returns>
	/// Den enthaltenen Wert nach double casten.
	/// </returns>
	public double ToDouble() {
		return this.val;
	}

	/// <returns>
	/// true, wenn der Wert gleich 0 ist.
	/// </returns>
	public bool EQ0() {
		// This is an exact comparison, so a computed result such as 0.1+0.2-0.3 does not count as
		// zero.
		if ( this.val == 0.0)
			return true;
		return false;
	}

	/// <returns>
	/// true, wenn der Wert ungleich 0 ist.
	/// </returns>
	public bool NEQ0() {
		if ( this.val != 0.0)
			return true;
		return false;
	}

	private Wk_double( double d) {
		val = d;
	}

	private double val; // der enthaltene Wert
	}
}
