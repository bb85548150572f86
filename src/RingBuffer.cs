using System.Collections.Generic;

/// <summary>
/// リングバッファクラス
/// </summary>
/// <typeparam name="T"></typeparam>
public class RingBuffer<T> : Queue<T>
{
	/// <summary>
	/// バッファのサイズ
	/// </summary>
	private int bufferSize;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="count">キャパシティ</param>
	/// <param name="initializeValue">初期値</param>
	public RingBuffer(int count, T initializeValue) : this(count)
	{
		for (var i = 0; i < bufferSize; i++)
		{
			Enqueue(initializeValue);
		}
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="count">キャパシティ</param>
	public RingBuffer(int count) : base(count + 1)
	{
		// The base capacity is count + 1 because Enqueue briefly holds one extra item before it
		// drops the oldest.
		bufferSize = count;
	}

	/// <summary>
	/// エンキュー
	/// </summary>
	/// <param name="item">要素</param>
	public new void Enqueue(T item)
	{
		base.Enqueue(item);

		// Once full, each Enqueue discards the oldest item. For example, with size 3 and contents
		// 1,2,3, enqueueing 4 leaves 2,3,4. A size of 0 or less never discards, so the queue grows
		// without bound.
		if (bufferSize > 0 && bufferSize < Count)
		{
			base.Dequeue();
		}
	}
}
