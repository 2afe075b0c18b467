/*
 * Runs a list of transactions as one, raising its own Success once every child has succeeded and
 * its own Fail whenever a child fails. Its Price, Quantity, Product, Exchange and BuyOnce are
 * fixed defaults and ignore writes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Market {
	public class TransactionMultiple : ITransaction {

		private ITransaction[] m_transactions;
        private int m_successN;
		public TransactionMultiple(IEnumerable<ITransaction> transactions){
            m_successN = 0;
			SetTransactions(transactions);
		}
        #region ITransaction implementation
        public event TransactionHandler Success;
        public event TransactionHandler Fail;

        public float Price
        {
			get{ return 0f; }
			set { }
		}
        public float Quantity
        {
			get{ return 0f; }
			set { }
		}
        public Product Product{
			get{ return null; }
			set { }
		}
        public Currency Exchange
        {
			get{ return null; }
			set { }
		}
        public bool BuyOnce
        {
			get{ return false; }
			set { }
		}

        #endregion

		public ITransaction[] Transactions{
			get{return m_transactions;}
			set{SetTransactions(value);}
		}

		/// <summary>
		/// The sequence is enumerated twice, once to count and once to copy, so it must yield the
		/// same items both times; a null sequence throws.
		/// </summary>
		protected void SetTransactions(IEnumerable<ITransaction> transactions){
			int count = 0;
            IEnumerator<ITransaction> enumerator = transactions.GetEnumerator();
            while (enumerator.MoveNext()) {
                count++;
            }
            m_transactions = new ITransaction[count];
            count = 0;
            foreach (ITransaction item in transactions)
            {
                m_transactions[count++] = item;
            }
		}
		
        /// <summary>
        /// Children run in order, each reporting through the handlers attached just before it runs;
        /// an empty list runs nothing and raises neither event.
        /// </summary>
        public void Excecute(){
            for (int i = 0; i < m_transactions.Length; i++)
            {
                m_transactions[i].Success += TransactionSuccess;
                m_transactions[i].Fail += TransactionFail;
                m_transactions[i].Excecute();
            }
        }

        private void TransactionFail(ITransaction transaction)
        {
            // Fail is raised once per failing child, so one run can raise it more than once.
            if (Fail != null) { Fail(this); }
        }

        private void TransactionSuccess(ITransaction transaction)
        {
            m_successN++;
            if (m_successN >= m_transactions.Length)
            {
                if (Success != null) { Success(this); }
            }
        }
	}
}
