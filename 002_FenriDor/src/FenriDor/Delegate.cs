/*
 * Defines generic delegate types: LDAction takes one to four arguments and returns nothing, while
 * LDFunc takes zero to four arguments and returns a TResult value.
 */
namespace FenriDor
{
    public delegate void LDAction<T>(T obj);

    public delegate void LDAction<T1, T2>(T1 t1, T2 t2);

    public delegate void LDAction<T1, T2, T3>(T1 t1, T2 t2, T3 t3);

    public delegate void LDAction<T1, T2, T3, T4>(T1 t1, T2 t2, T3 t3, T4 t4);

    public delegate TResult LDFunc<TResult>();

    /// <summary>
    /// In each LDFunc the result type parameter comes last, after the argument types.
    /// </summary>
    public delegate TResult LDFunc<T, TResult>(T t);

    public delegate TResult LDFunc<T1, T2, TResult>(T1 t1, T2 t2);

    public delegate TResult LDFunc<T1, T2, T3, TResult>(T1 t1, T2 t2, T3 t3);

    public delegate TResult LDFunc<T1, T2, T3, T4, TResult>(T1 t1, T2 t2, T3 t3, T4 t4);
}
