/*
 * Holds a list of physics objects and derives a size class from their count using a threshold
 * table. Add, Remove and TransStock update the list, recompute the size and call virtual hooks, so
 * subclasses can react to every change. Static helpers map a size to a Wwise switch or to one of
 * several values.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 保持オブジェクト
/// </summary>
public class Stock
{
	public enum Size
	{
		/// <summary>
		/// The first ball is marked SS, the smaller size.
		/// </summary>
		SS = 0, //初めの球だけSS小さめ
		S = 1,
		M = 2,
		L = 3,
		Count = 4,
		None = -1
	}

	protected PhysicsObjectManager physicsObjectManager;

	public Stock(PhysicsObjectManager physicsObjectManager)
	{
		this.physicsObjectManager = physicsObjectManager;
		RefreshStockBallSize();
	}

	/// <summary>
	/// Minimum object counts for SS, S, M and L; the last value, 19, is also the capacity.
	/// </summary>
	static public readonly int[] includeObjectCountTable = new int[] { 0, 1, 7, 19 };

	static public uint GetWwiseSwitchFromSize(Size size)
	{
		switch (size)
		{
			case Size.L: return AK.SWITCHES.SIZE.SWITCH.L;
			case Size.M: return AK.SWITCHES.SIZE.SWITCH.M;
			case Size.S: return AK.SWITCHES.SIZE.SWITCH.S;
			// SS has no switch of its own and uses the S switch.
			case Size.SS: return AK.SWITCHES.SIZE.SWITCH.S;
			default: return AK.SWITCHES.SIZE.SWITCH.S;
		}
	}

	public Size StockSize
	{
		get;
		private set;
	}

    static Size CalcStockSize(int stockNum)
    {
        // Checks from the largest size down: 0 objects gives SS, 1 to 6 give S, 7 to 18 give M,
        // and 19 gives L. None is returned only for a negative count.
        for(int n = (int)Size.L; n >= (int)Size.SS ;n--)
        {
            if(stockNum >= includeObjectCountTable[n])
            {
                return (Size)n;
            }
        }

        return Size.None;
    }

    void RefreshStockBallSize()
    {
        this.StockSize = CalcStockSize(StockCount);
    }


    public bool IsFull
    {
        get
        {
            return this.IncludeObject.Count >= includeObjectCountTable[(int)Size.L];
        }
    }

    public bool IsEmpty
    {
        get
        {
            return this.IncludeObject.Count <= 0;
        }
    }

    public int StockCount
    {
        get
        {
            if(this.IncludeObject == null)
            {
                return 0;
            }

            return IncludeObject.Count;
        }
    }

	/// <summary>
	/// 保持しているオブジェクトリスト
	/// </summary>
	protected List<PhysicsObject> IncludeObject
    {
        get;
        set;
    } = new List<PhysicsObject>();

    /// <summary>
    /// Moves objects from the end of the source list until this stock is full or moveCount objects
    /// have moved; 0 means no limit. With 10 in the source and 15 here, 4 move. OnMoveParent then
    /// runs for every object held here, including ones already present.
    /// </summary>
    public void TransStock(Stock stockBase, int moveCount = 0)
    {
        int moveC = 0;
        for (int i = stockBase.IncludeObject.Count - 1; i >= 0; i-- )
        {
            var stock = stockBase.IncludeObject[i];

            if (this.IsFull)
            {
                break;
            }

            stockBase.Remove(stock);
            this.Add(stock);
            moveC++;

            if(moveCount > 0 && moveCount <= moveC )
            {
                break;
            }
        }

        stockBase.RefreshStockBallSize();
        RefreshStockBallSize();

        foreach (var stock in IncludeObject)
        {
            OnMoveParent(stock);
        }
    }

	private void SetNewObjectList()
	{
		IncludeObject = new List<PhysicsObject>();
		// Unlike an empty count, which gives SS, this sets the size to None.
		StockSize = Size.None;
	}

	public bool Add(PhysicsObject stock)
    {
        // Refuses a 20th object, since index Count - 1 gives 19. OnAdd runs after the size is
        // recomputed.
        if (includeObjectCountTable[(int)Size.Count - 1] <= IncludeObject.Count)
        {
            return false;
        }

        IncludeObject.Add(stock);
        this.RefreshStockBallSize();

        OnAdd(stock);

        return true;
    }

    public void Remove(PhysicsObject stock)
    {
        IncludeObject.Remove(stock);
        RefreshStockBallSize();

        OnRemove(stock);
    }

    protected void RemoveAll()
    {
        while (this.IncludeObject.Count > 0)
        {
            this.Remove(this.IncludeObject[0]);
        }
    }

    protected void RemoveOldest(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            if (this.IncludeObject.Count <= 0)
            {
                break;
            }

            // Removes from the front of the list, which holds the objects added earliest.
            this.Remove(this.IncludeObject[0]);
        }
    }

    virtual protected void OnAdd(PhysicsObject stock)
    {
    }

    virtual protected void OnRemove(PhysicsObject stock)
    {
    }

    virtual protected void OnMoveParent(PhysicsObject stock)
    {
    }

	/// <summary>
	/// 保持しているかどうか
	/// </summary>
	public bool IsInclude(PhysicsObject po)
    {
        foreach(var stock in IncludeObject)
        {
            if(po == stock)
            {
                return true;
            }
        }

        return false;
    }



    static public Type SelectFromSize<Type>(Size size, Type s, Type m, Type l)
    {
        switch (size)
        {
            case Size.S:
                return s;
            case Size.M:
                return m;
            case Size.L:
                return l;
            default:
                // SS and None fall through to s in this overload, while the next overload returns
                // etc for them.
                return s;
        }
    }

    static public Type SelectFromSize<Type>(Size size, Type s, Type m, Type l, Type etc)
    {
        switch (size)
        {
            case Size.S:
                return s;
            case Size.M:
                return m;
            case Size.L:
                return l;
            default:
                return etc;
        }
    }
}
