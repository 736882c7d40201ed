// The library's callback delegate, global so that files without usings see it.
public delegate void Act<in A>(A a);
