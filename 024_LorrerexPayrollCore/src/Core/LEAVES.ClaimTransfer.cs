/*
 * Moves approved claim data into an employee's payroll transaction tables for the current PERIOD
 * and CYCLE. MedicalClaim is the entry point. It works out the claim date window and, for ECLAIM,
 * first stamps claim rows with the payment period through UpdateClaimPaymentPeriod. It then clears
 * earlier stamps and marker rows, hands the loaded claims to ProcessClaim, and runs TransferOTRD
 * when _MED_ISOTLEAVECLAIM is true afterwards. TransferOTRD maps OT types through _AOT, adds
 * claimed OT hours to _P_HTRX rows, removes allowance rows it inserted before, and inserts or
 * updates leave and allowance rows for day-based claims. Shared fields such as _MED_DINCDATE,
 * _MED_ISOTTYPE1 and _CSTATUS carry state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
	public partial class LEAVES
	{
		/// <summary>
		/// Runs in four passes: OT claims are added to _P_HTRX, then OT claims of the second kind
		/// (only when _MED_ISOTTYPE1 is set), then earlier allowance rows are removed, then
		/// day-based claims become leave and allowance rows. PAYMENTDATE decides which claims count
		/// as current ("C") and which as late ("L").
		/// </summary>
		protected void TransferOTRD(DateTime PAYMENTDATE)
		{
			DateTime				DATE_BEFORE = DEFAULT_DATE;
			string					sExecute = string.Empty;

			_P_DTRXOT _P_HTRX = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
			_P_DTRXAW _P_STRX = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
			_P_DTRXLV _P_LTRX = new _P_DTRXLV(CONNECTIONS, TRANSACTIONS);
			_MEDICAL  _MEDICAL = new _MEDICAL(CONNECTIONS, TRANSACTIONS);

			Dictionary<string, object> aSQLkeys = new Dictionary<string, object>();
			Dictionary<string, object> aSQLfieldValues = new Dictionary<string, object>();
			Dictionary<string, object> a_SQLkeys = new Dictionary<string, object>();

			// lib is created on first use because the dSeq calculation below calls lib.isNumeric.
			lib = (lib == null ? new Library() : lib);

			sExecute = string.Empty;
			
			// --- SPECIAL CODES FOR PAYING AT PAYMENT DATE - OLD OR NEW CODE
			_MED_DINCDATE = PAYMENTDATE;
			// DATE_BEFORE and _MED_DINCDATE hold the same value, so the date checks against
			// DATE_BEFORE below share the same cut-off as those against _MED_DINCDATE.
			DATE_BEFORE = PAYMENTDATE;
			string sPaySett = string.Empty;
			int iSeq = 0;
			string sRate = string.Empty;
			// Builds _AOT from the company OT table: a "C" row stores its rate at _AOT[OTTYPE, 1],
			// and an "L" row records its OTTYPE in column 2 of the slot that has the same rate.
			for (int i = 0; (Com.COMPANY_OT_TABLE != null && Com.COMPANY_OT_TABLE.Rows.Count > 0) && (i < Com.COMPANY_OT_TABLE.Rows.Count); i++)
			{
				// GET OTSTATUS
				sPaySett = (Com.COMPANY_OT_TABLE.Rows[i]["OT_STATUS"] != DBNull.Value && !string.IsNullOrEmpty(Com.COMPANY_OT_TABLE.Rows[i]["OT_STATUS"].ToString())) ? Com.COMPANY_OT_TABLE.Rows[i]["OT_STATUS"].ToString().Trim().ToUpper() : "";
				// GET SEQUENCE
				try
				{
					// An empty or null OTTYPE counts as 0; text that is not an integer stops the
					// whole transfer with the wrapped message.
					iSeq = (Com.COMPANY_OT_TABLE.Rows[i]["OTTYPE"] != DBNull.Value && !string.IsNullOrEmpty(Com.COMPANY_OT_TABLE.Rows[i]["OTTYPE"].ToString())) ? Convert.ToInt32(Com.COMPANY_OT_TABLE.Rows[i]["OTTYPE"].ToString().Trim()) : 0;
				}
				catch (System.Exception exc)
				{
					throw (new Exception("Com.COMPANY_OT_TABLE.Rows[i][OTTYPE] variable data error. Leaves.cs(ln:3360). " + exc.Message));
				}
				// GET RATE(1.5x)
				sRate = (Com.COMPANY_OT_TABLE.Rows[i]["OT_RATE"] != DBNull.Value && !string.IsNullOrEmpty(Com.COMPANY_OT_TABLE.Rows[i]["OT_RATE"].ToString())) ? Com.COMPANY_OT_TABLE.Rows[i]["OT_RATE"].ToString().Trim() : "";
				// SIMPANNYA DALAM ARRAY
				if (sPaySett == "C") 
					_AOT[iSeq, 1] = sRate;
				else if (sPaySett == "L")
				{
					// Only slots 1 to 4 are searched, and only rates stored by earlier "C" rows
					// can match, so a "C" row must come before its "L" row in the table. Example:
					// C with OTTYPE 2 and rate "1.5", then L with OTTYPE 6 and rate "1.5", gives
					// _AOT[2,2] = "6".
					for (int j = 1; j <= 4; j++)
					{
						if (!string.IsNullOrEmpty(_AOT[j, 1]) && (_AOT[j, 1] == sRate))
						{
							_AOT[j, 2] = iSeq.ToString();

							// JIKA TELAH KETEMU - SIMPAN NILAI SEQUENCE LANVODEX KELUAR DARI LOOP
							break;
						}
					}
				}
			}
			UpdateAllOTHours(0);

			// -----------------------------------------------
			// NOT EQUAL ZERO for MEDICAL.OTTYPE (DAY OF WEEK - MON-SUN)
			// -----------------------------------------------
			if (_MEDICAL.RowCount > 0) _MEDICAL.ClearDataSet();
			// Each loaded claim row with a positive OTTYPE is turned into an OT sequence, and its
			// OTHOUR is added to that sequence's _P_HTRX row.
			if (_MEDICAL.LoadByKeyNotEqualZeroApproveClaim(EMPCODE, PERIOD, CYCLE, 0, decimal.Zero, 'T'))
			{
				for (int i = 0; i < _MEDICAL.RowCount; i++)
				{
					// LOAD OT DATA
					if (_MEDICAL.OTTYPE > decimal.Zero)
					{
						decimal dSeq;
						if (_MED_DINCDATE != DEFAULT_DATE)
						{
							try
							{
								// Claims dated on or after the payment date keep their own OTTYPE;
								// earlier claims are redirected through _AOT[OTTYPE, 2] to the
								// late-payment sequence.
								_CSTATUS = _MEDICAL.MEDICAL_DATE >= _MED_DINCDATE && _MED_DINCDATE != DEFAULT_DATE ? _MEDICAL.OTTYPE.ToString() : _AOT[Convert.ToInt32(_MEDICAL.OTTYPE), 2];
							}
							catch (System.Exception exc)
							{
								throw (new Exception("AdsQueryClaim.OTTYPE variable data error. Leaves.cs(t:MEDICAL ln:3412). " + exc.Message));
							}
						}
						else
						{
							// Reached when PAYMENTDATE is DEFAULT_DATE, which is how MedicalClaim
							// calls this method; DATE_BEFORE then equals DEFAULT_DATE, so claims
							// dated on or after it use OTTYPE as an integer.
							if (_MEDICAL.MEDICAL_DATE >= DATE_BEFORE)
							{
								try
								{
									_CSTATUS = Convert.ToInt32(_MEDICAL.OTTYPE).ToString();
								}
								catch (System.Exception exc)
								{
										throw (new Exception("AdsQueryClaim.OTTYPE variable data error. Leaves.cs(t:MEDICAL ln:3426). " + exc.Message));
								}
							}
							else
							{
								try
								{
									_CSTATUS = _AOT[Convert.ToInt32(_MEDICAL.OTTYPE), 2];
								}
								catch (System.Exception exc)
								{
										throw (new Exception("AdsQueryClaim.OTTYPE variable data error. Leaves.cs(t:MEDICAL ln:3437). " + exc.Message));
								}
							}
						}

						// ALWAYS C
						// PROGRAM CODE FOR FUTURE TO UPDATE ALL OT TO P_DTRXOT
						try
						{
							// A non-numeric or zero _CSTATUS becomes sequence 0. Example: "2"
							// gives dSeq 2, and an empty _AOT slot gives 0.
							dSeq = lib.isNumeric(_CSTATUS, NumberStyles.Float) && Convert.ToInt32(_CSTATUS) != 0 ? Convert.ToDecimal(_CSTATUS) : 0;
						}
						catch (System.Exception exc)
						{
							throw (new Exception("CSTATUS variable data error. Leaves.cs(ln:3449). " + exc.Message));
						}

						if (_P_HTRX.LoadByKeyOTTYPE(PERIOD, CYCLE, EMPCODE, dSeq, TRIAL_RAN))
						{
							try
							{
								aSQLkeys.Clear();
								aSQLkeys.Add("ID", _P_HTRX.ID);
								aSQLfieldValues.Clear();
								try
								{
									// Hours accumulate: a row with FREQUENCY 3 and a claim of 2.5
									// OTHOUR is written back as 5.5.
									aSQLfieldValues.Add("FREQUENCY", Convert.ToDecimal(_P_HTRX.FREQUENCY) + _MEDICAL.OTHOUR);
								}
								catch (System.Exception exc)
								{
									throw (new Exception("TablePayTrxOT.FREQUENCY variable data error. Leaves.cs(t:P_HTRX ln:3466). " + exc.Message));
								}
								aSQLfieldValues.Add("DEPARTMENT", DEPARTMENT);
								aSQLfieldValues.Add("COSTCENTER", COSTCENTER);
								aSQLfieldValues.Add("CATEGORY", CATEGORY);
								aSQLfieldValues.Add("COMPANY", COMPANYCODE);
								aSQLfieldValues.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
								aSQLfieldValues.Add("BATCH_GROUP", BATCH_GROUP);
								sExecute = _P_HTRX.PrepareUpdateStatement(tablename, aSQLfieldValues, aSQLkeys);
										
								// ID is added only after the statement is prepared, so the field
								// list holds just the columns to set while the one dictionary
								// passed to ExecutePreparedStatement still carries the key value.
								aSQLfieldValues.Add("ID", _P_HTRX.ID);
								_P_HTRX.ExecutePreparedStatement(sExecute, aSQLfieldValues);
							}
							catch (Exception ex)
							{
								throw new Exception("LEAVES.CS, Error in TransferOTRD function : " + ex.Message);
							}//end try catch
						}
					}//end _MEDICAL.OTTYPE > 0
					// The data cursor is separate from i, so MoveNext must run on every pass,
					// including rows skipped by the OTTYPE check.
					_MEDICAL.MoveNext();
				}//end for
			}
						
			// ------------------------------------------------------------
			// CLAIM 2 
			// ------------------------------------------------------------
			if (_MED_ISOTTYPE1 == true)
			{
				if (_MEDICAL.RowCount > 0) _MEDICAL.ClearDataSet();
				// Same hour accumulation as the first pass, for the claim rows that
				// LoadByKeyNotEqualZeroApproveClaim1 returns.
				if (_MEDICAL.LoadByKeyNotEqualZeroApproveClaim1(EMPCODE, PERIOD, CYCLE, 0, decimal.Zero, 'T'))
				{
					for (int i = 0; i < _MEDICAL.RowCount; i++)
					{
						// LOAD OT DATA
						if (_MEDICAL.OTTYPE > decimal.Zero)
						{
							decimal dSeq;
							// This pass has no DEFAULT_DATE check, so a claim dated on or after
							// _MED_DINCDATE always keeps its own OTTYPE.
							if (_MEDICAL.MEDICAL_DATE >= _MED_DINCDATE)
								_CSTATUS = _MEDICAL.OTTYPE.ToString();
							else
							{
								if (_MEDICAL.MEDICAL_DATE >= DATE_BEFORE)
								{
									try
									{
										_CSTATUS = Convert.ToInt32(_MEDICAL.OTTYPE).ToString();
									}
									catch (System.Exception exc)
									{
										throw (new Exception("AdsQueryClaim.OTTYPE variable data error. Leaves.cs(t:MEDICAL ln:3528). " + exc.Message));
									}
								}
								else
								{
									try
									{
										_CSTATUS = _AOT[Convert.ToInt32(_MEDICAL.OTTYPE), 2];
									}
									catch (System.Exception exc)
									{
										throw (new Exception("AdsQueryClaim.OTTYPE variable data error. Leaves.cs(t:MEDICAL ln:3539). " + exc.Message));
									}
								}
							}
							// ALWAYS C
							// PROGRAM CODE FOR FUTURE TO UPDATE ALL OT TO P_DTRXOT
							try
							{
								dSeq = lib.isNumeric(_CSTATUS, NumberStyles.Float) && Convert.ToInt32(_CSTATUS) != 0 ? Convert.ToDecimal(_CSTATUS) : 0;
							}
							catch (System.Exception exc)
							{
								throw (new Exception("CSTATUS variable data error. Leaves.cs(ln:3551). " + exc.Message));
							}

							// _P_HTRX is cleared before each load so that its current row is the
							// one just found for dSeq.
							if (_P_HTRX.RowCount > 0) _P_HTRX.ClearDataSet();
							if (_P_HTRX.LoadByKeyOTTYPE(PERIOD, CYCLE, EMPCODE, dSeq, TRIAL_RAN))
							{
								try
								{
									aSQLkeys.Clear();
									aSQLkeys.Add("ID", _P_HTRX.ID);
									aSQLfieldValues.Clear();
									aSQLfieldValues.Add("FREQUENCY", Convert.ToDecimal(_P_HTRX.FREQUENCY) + _MEDICAL.OTHOUR);
									aSQLfieldValues.Add("DEPARTMENT", DEPARTMENT);
									aSQLfieldValues.Add("COSTCENTER", COSTCENTER);
									aSQLfieldValues.Add("CATEGORY", CATEGORY);
									aSQLfieldValues.Add("COMPANY", COMPANYCODE);
									aSQLfieldValues.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
									aSQLfieldValues.Add("BATCH_GROUP", BATCH_GROUP);
									sExecute = _P_HTRX.PrepareUpdateStatement(tablename, aSQLfieldValues, aSQLkeys);
									
									aSQLfieldValues.Add("ID", _P_HTRX.ID);
									_P_HTRX.ExecutePreparedStatement(sExecute, aSQLfieldValues);
								}
								catch (Exception ex)
								{
									throw new Exception("LEAVES.CS (2) ln:3569, Error in TransferOTRD function : " + ex.Message);
								}//end try catch
							
							}
						}//end _MEDICAL.OTTYPE > 0
						_MEDICAL.MoveNext();
					}//end for
				}
			}//end _MED_ISOTTYPE1

			//
			// SPECIAL FOR E-CLAIM
			if (CUSTOMID == "ECLAIM")
			{
				// Writes every row still loaded in _P_HTRX back with its FREQUENCY unchanged,
				// refreshing DEPARTMENT, COSTCENTER and the other employee columns.
				if (_P_HTRX.RowCount > 0) _P_HTRX.Rewind();
				for (int i = 0; i < _P_HTRX.RowCount; i++)
				{
					try
					{
						aSQLkeys.Clear();
						aSQLkeys.Add("ID", _P_HTRX.ID);
						aSQLfieldValues.Clear();
						try
						{
							aSQLfieldValues.Add("FREQUENCY", Convert.ToDecimal(_P_HTRX.FREQUENCY));
						}
						catch (System.Exception exc)
						{
							throw (new Exception("TablePayTrxOT.FREQUENCY variable data error. Leaves.cs(t:P_HTRX, ln:3610). " + exc.Message));
						}
						aSQLfieldValues.Add("DEPARTMENT", DEPARTMENT);
						aSQLfieldValues.Add("COSTCENTER", COSTCENTER);
						aSQLfieldValues.Add("CATEGORY", CATEGORY);
						aSQLfieldValues.Add("COMPANY", COMPANYCODE);
						aSQLfieldValues.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
						aSQLfieldValues.Add("BATCH_GROUP", BATCH_GROUP);
						sExecute = _P_HTRX.PrepareUpdateStatement(tablename, aSQLfieldValues, aSQLkeys);
									
						aSQLfieldValues.Add("ID", _P_HTRX.ID);
						_P_HTRX.ExecutePreparedStatement(sExecute, aSQLfieldValues);
					}
					catch (Exception ex)
					{
						throw new Exception("LEAVES.CS (E-CLAIM), Error in TransferOTRD function : " + ex.Message);
					}//end try catch
					_P_HTRX.MoveNext();
				}
			}//end
			//
			if (_P_STRX != null && _P_STRX.RowCount > 0) _P_STRX.ClearDataSet();
			// Rows with NO -88 are deleted directly. Rows with NO -200 are the allowance rows this
			// method inserts further down; they are deleted together with their leave row, so a
			// rerun starts clean.
			if (_P_STRX.LoadByKey(PERIOD, CYCLE, EMPCODE, -88, TRIAL_RAN))
			{
				for (int i = 0; i < _P_STRX.RowCount; i++)
				{
					if (_P_STRX.NO == -88)
					{
						try
						{
							aSQLkeys.Clear();
							aSQLkeys.Add("ID", _P_STRX.ID);
							sExecute = _P_STRX.PrepareDeleteStatement(tablename, aSQLkeys);
							a_SQLkeys.Clear();
							a_SQLkeys.Add("ID", _P_STRX.ID);
							_P_STRX.ExecutePreparedStatement(sExecute, a_SQLkeys);
						}
						catch (Exception ex)
						{
							throw new Exception("LEAVES.CS (DELETE 1), Error in TransferOTRD function : " + ex.Message);
						}//end try catch
					}
					else if (_P_STRX.NO == -200)
					{
						// The linked leave row is found by the allowance row's PAYCODE, which
						// matches the _MED_CCODE that was used when both rows were inserted.
						if (_P_LTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, _P_STRX.PAYCODE, TRIAL_RAN))
						{
							try
							{
								//DELETE PAY_LTRX "CLAIM 2 "
								aSQLkeys.Clear();
								aSQLkeys.Add("ID", _P_LTRX.ID);
								sExecute = _P_LTRX.PrepareDeleteStatement(tablename, aSQLkeys);							
								a_SQLkeys.Clear();
								a_SQLkeys.Add("ID", _P_LTRX.ID);
								_P_LTRX.ExecutePreparedStatement(sExecute, a_SQLkeys);
							}
							catch (Exception ex)
							{
								throw new Exception("LEAVES.CS (DELETE 2), Error in TransferOTRD function : " + ex.Message);
							}//end try catch
						}//end _P_LTRX.LoadByKey

						try
						{
							aSQLkeys.Clear();
							aSQLkeys.Add("ID", _P_STRX.ID);
							sExecute = _P_STRX.PrepareDeleteStatement(tablename, aSQLkeys);
							a_SQLkeys.Clear();
							a_SQLkeys.Add("ID", _P_STRX.ID);
							_P_STRX.ExecutePreparedStatement(sExecute, a_SQLkeys);
						}
						catch (Exception ex)
						{
							throw new Exception("LEAVES.CS (DELETE 3), Error in TransferOTRD function : " + ex.Message);
						}//end try catch
					}
					_P_STRX.MoveNext();
				}//end for
			}//end _P_STRX.LoadByKey

			// ------------------------------------------------------------
			// CLAIM - P_DTRXAW for MEDICAL AMOUNT ONLY
			// ------------------------------------------------------------
			if (_MEDICAL.RowCount > 0) _MEDICAL.ClearDataSet();
			// Day-based claims are handled here: each becomes a leave row in _P_LTRX and an
			// allowance row in _P_STRX, both keyed by _MED_CCODE.
			if (_MEDICAL.LoadByKeyNotEqualZeroApproveClaim2(EMPCODE, PERIOD, CYCLE, 0, 'T'))
			{
				for (int i = 0; i < _MEDICAL.RowCount; i++)
				{
					// IF NO DAY WE ALREADY KNOW THAT THE CLAIM IS AGAINST THE ALLOWANCE, SO LEAVE THIS PROCEDURES.
					if (string.IsNullOrEmpty(_MEDICAL.DAYALLOW))
					{
						// The cursor is advanced before continue; otherwise later iterations would
						// re-read this same row.
						_MEDICAL.MoveNext();
						continue;
					}
					// DAY
					if (_MEDICAL.DAYFREQ == decimal.Zero)
					{
						_MEDICAL.MoveNext();
						continue;
					}
					// Example: a claim with DAYALLOW "AL" dated before the cut-off gets CSTATUS
					// "L" and code "AL_L"; on or after the cut-off it gets "C" and code "AL".
					if (_MEDICAL.MEDICAL_DATE >= _MED_DINCDATE)
					{
						CSTATUS = "C";
						_MED_CCODE = _MEDICAL.DAYALLOW;
					}
					else
					{
						if (_MEDICAL.MEDICAL_DATE >= DATE_BEFORE && DATE_BEFORE != DEFAULT_DATE && _MEDICAL.MEDICAL_DATE != DEFAULT_DATE)
						{
							CSTATUS = "C";
							_MED_CCODE = _MEDICAL.DAYALLOW;
						}
						else
						{
							CSTATUS = "L";
							_MED_CCODE = _MEDICAL.DAYALLOW + "_L";                                            
						}
					}
					// -------------------------
					// SPECIAL FOR JALNODEX
					// -------------------------
					if (!string.IsNullOrEmpty(_MEDICAL.DAYALLOW) && _MEDICAL.DAYALLOW == "%RES" && CUSTOMID == "JALNODEX")
					{
						try
						{
							// For this customer the rest-day code "%RES" goes to UpdateRestday and
							// skips both transaction tables.
							UpdateRestday(CSTATUS, Convert.ToDouble(_MEDICAL.DAYFREQ));
						}
						catch (System.Exception exc)
						{
							throw (new Exception("AdsQueryClaim.DAYFREQ variable data error. Leaves.cs(t:MEDICAL, ln:3771). " + exc.Message));
						}
					}
					else
					{
						if (_P_LTRX.RowCount > 0) _P_LTRX.Rewind();
						// The first claim for a code inserts a leave row with TRANSTYPE "LEAVE"
						// and OT_TYPE set to CSTATUS; later claims for the same code take the
						// update branch.
						if (!_P_LTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, _MED_CCODE, TRIAL_RAN))
						{
							try
							{
								aSQLkeys.Clear();
								a_SQLkeys.Clear();
								a_SQLkeys.Add("PAYCODE", _MED_CCODE);
								a_SQLkeys.Add("DEPARTMENT", DEPARTMENT);
								a_SQLkeys.Add("COSTCENTER", COSTCENTER);
								a_SQLkeys.Add("CATEGORY", CATEGORY);
								a_SQLkeys.Add("COMPANY", COMPANYCODE);
								a_SQLkeys.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
								a_SQLkeys.Add("BATCH_GROUP", BATCH_GROUP);
								a_SQLkeys.Add("TRANSTYPE", "LEAVE");
								a_SQLkeys.Add("EMPCODE", EMPCODE);
								a_SQLkeys.Add("PERIOD", PERIOD);
								a_SQLkeys.Add("CYCLE", CYCLE);
								a_SQLkeys.Add("OT_TYPE", CSTATUS);
								sExecute = _P_LTRX.PrepareInsertStatement(tablename, a_SQLkeys);
								_P_LTRX.ExecutePreparedStatement(sExecute, a_SQLkeys);
							}
							catch (Exception ex)
							{
								throw new Exception("LEAVES.CS (LINE 3353), Error in TransferOTRD function : " + ex.Message);
							}//end try catch
						}
						else
						{
							try
							{
								aSQLkeys.Clear();
								aSQLkeys.Add("ID", _P_LTRX.ID);
								aSQLfieldValues.Clear();
								try
								{
									// Days accumulate onto the existing row. Example: DAY 1 plus
									// DAYFREQ 0.5 is written as 1.5.
									aSQLfieldValues.Add("DAY", (_P_LTRX.DAY + Convert.ToDouble(_MEDICAL.DAYFREQ)));
								}
								catch (System.Exception exc)
								{
									throw (new Exception("AdsQueryClaim.DAYFREQ variable data error. Leaves.cs(t:MEDICAL, ln:3830). " + exc.Message));
								}
								aSQLfieldValues.Add("DEPARTMENT", DEPARTMENT);
								aSQLfieldValues.Add("COSTCENTER", COSTCENTER);
								aSQLfieldValues.Add("CATEGORY", CATEGORY);
								aSQLfieldValues.Add("COMPANY", COMPANYCODE);
								aSQLfieldValues.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
								aSQLfieldValues.Add("BATCH_GROUP", BATCH_GROUP);
								sExecute = _P_LTRX.PrepareUpdateStatement(tablename, aSQLfieldValues, aSQLkeys);
								
								aSQLfieldValues.Add("ID", _P_LTRX.ID);
								_P_LTRX.ExecutePreparedStatement(sExecute, aSQLfieldValues);
							}
							catch (Exception ex)
							{
								throw new Exception("LEAVES.CS (LINE 3369), Error in TransferOTRD function : " + ex.Message);
							}//end try catch
						}
						// P_DTRXAW
						if (!_P_STRX.LoadByKey(PERIOD, CYCLE, EMPCODE, _MED_CCODE, TRIAL_RAN))
						{
							try
							{
								aSQLkeys.Clear();
								a_SQLkeys.Clear();
								a_SQLkeys.Add("PAYCODE", _MED_CCODE);
								a_SQLkeys.Add("DEPARTMENT", DEPARTMENT);
								a_SQLkeys.Add("COSTCENTER", COSTCENTER);
								a_SQLkeys.Add("CATEGORY", CATEGORY);
								a_SQLkeys.Add("COMPANY", COMPANYCODE);
								a_SQLkeys.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
								a_SQLkeys.Add("BATCH_GROUP", BATCH_GROUP);
								a_SQLkeys.Add("TRANSTYPE", "ALLOW");
								a_SQLkeys.Add("EMPCODE", EMPCODE);
								a_SQLkeys.Add("PERIOD", PERIOD);
								a_SQLkeys.Add("CYCLE", CYCLE);
								// NO -200 marks the row as created here, which lets the delete
								// pass above find and remove it on the next run.
								a_SQLkeys.Add("NO", -200);
								sExecute = _P_STRX.PrepareInsertStatement(tablename, a_SQLkeys);
								_P_STRX.ExecutePreparedStatement(sExecute, a_SQLkeys);
							}
							catch (Exception ex)
							{
								throw new Exception("LEAVES.CS (LINE 3418), Error in TransferOTRD function : " + ex.Message);
							}//end try catch
						}
					}
					_MEDICAL.MoveNext();
				}//end for
			}
		}

        /// <summary>
        /// Stamps approved claims with the current PERIOD and a CYCLE, using the ECLAIM and EAPP
        /// pay-group end dates as cut-offs. A terminated employee uses the current time instead.
        /// </summary>
        private void UpdateClaimPaymentPeriod()
		{
            _PGRP_TRX _P_GRPTRX = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            _CODETABLE _CODE = new _CODETABLE(CONNECTIONS, TRANSACTIONS);
			_MEDICAL _MEDICAL = new _MEDICAL(CONNECTIONS, TRANSACTIONS);

			// For customer "RP" only cycle "E" continues.
			if (CYCLE != "E" && CUSTOMID == "RP")
				return;
			// A missing ECLAIM or EAPP period is logged and then stops processing with an
			// exception.
			if (!_P_GRPTRX.LoadByKey("ECLAIM", PERIOD))
			{
				MESSAGELOG messageLog1 = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
				messageLog1.LogThis(" EMP_NO: " + EMPCODE, 0, "LEAVE.cs", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
				messageLog1 = (MESSAGELOG)null;
				throw new Exception("Unable to locate: 'ECLAIM' period!");
			}
			// Any TERMINATION_DATE other than 1 January 1900 counts as terminated and moves the
			// cut-off to now.
			_MED_DDATE = Com.TERMINATION_DATE != DateTime.Parse("01/01/1900") ? DateTime.Now : _P_GRPTRX.END_DATE;
			if (!_P_GRPTRX.LoadByKey("EAPP", PERIOD))
			{
				MESSAGELOG messageLog1 = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
				messageLog1.LogThis(" EMP_NO: " + EMPCODE, 0, "LEAVE.cs", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
				messageLog1 = (MESSAGELOG)null;
				throw new Exception("Unable to locate Approval Period!  Paygroup : EAPP");
			}
			_MED_DAPPDATE = _P_GRPTRX.END_DATE;
			if (Com.TERMINATION_DATE != DateTime.Parse("01/01/1900"))
				_MED_DAPPDATE = DateTime.Now;
			// Customer "IDC" loads approved claims without the date cut-offs. In both branches a
			// failed load is only logged, not thrown.
			if (CUSTOMID == "IDC")
			{
				if (!_MEDICAL.LoadByKeyClaimApproved(EMPCODE, PERIOD))
				{
					MESSAGELOG messageLog1 = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
					messageLog1.LogThis("LoadByKeyClaimApproved not loaded. ", 0, "LEAVE.cs", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
					messageLog1 = (MESSAGELOG)null;
				}
			}
			else
			{
				if (!_MEDICAL.LoadByKeyClaimWithMedicalApproved(EMPCODE, PERIOD, _MED_DAPPDATE, _MED_DDATE))
				{
					MESSAGELOG messageLog1 = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
					messageLog1.LogThis("LoadByKeyClaimWithMedicalApproved not loaded. ", 0, "LEAVE.cs", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
					messageLog1 = (MESSAGELOG)null;
				}
			}
			if (_MEDICAL.RowCount > 0)
				_MEDICAL.Rewind();
			for (int index = 0; index < _MEDICAL.RowCount; ++index)
			{
				Dictionary<string, object> aSQLkeys1 = new Dictionary<string, object>();
				Dictionary<string, object> aSQLfieldValues1 = new Dictionary<string, object>();
				lib = lib != null ? lib : new Library();
				string str2 = string.Empty;
				// Rows with an empty ALLW_DED_CODE are skipped, but the cursor still moves on.
				if (_MEDICAL.ALLW_DED_CODE == "")
				{
					_MEDICAL.MoveNext();
				}
				else
				{
					aSQLkeys1.Clear();
					aSQLkeys1.Add("EMPCODE", EMPCODE);
					// The update matches on employee, PERIOD_TO_TRANSFER, CYCLE, MEDICAL_CODE and
					// MEDICAL_DATE, not on the row ID.
					aSQLkeys1.Add("PERIOD_TO_TRANSFER", PERIOD);
					aSQLkeys1.Add("CYCLE", CYCLE);
					aSQLkeys1.Add("MEDICAL_CODE", _MEDICAL.MEDICAL_CODE);
					aSQLkeys1.Add("MEDICAL_DATE", _MEDICAL.MEDICAL_DATE);
					aSQLfieldValues1.Clear();
					aSQLfieldValues1.Add("PERIOD_TO_TRANSFER", PERIOD);
					// An empty claim cycle takes the run's CYCLE for "IDC" or for cycles C, D and
					// E; for any other cycle it stays empty.
					if (_MEDICAL.CYCLE == "")
					{
						if (CUSTOMID == "IDC")
							_MEDICAL.CYCLE = CYCLE;
						else if (CYCLE == "C" || CYCLE == "D")
							_MEDICAL.CYCLE = CYCLE;
						else if (CYCLE == "E")
							_MEDICAL.CYCLE = "E";
					}
					aSQLfieldValues1.Add("CYCLE", _MEDICAL.CYCLE);
					str2 = _MEDICAL.PrepareUpdateStatement("MEDICAL", aSQLfieldValues1, aSQLkeys1);
					_MEDICAL.ExecutePreparedStatement(str2, aSQLfieldValues1);
					_MEDICAL.MoveNext();
				}
			}
		}

		/// <summary>
		/// Works out the claim date window, removes the previous run's stamps and NO -99999999
		/// rows, then passes the loaded claims to ProcessClaim. It also runs TransferOTRD when
		/// ProcessClaim leaves the OT/leave flag set.
		/// </summary>
		public void MedicalClaim()
		{
			_MEDICAL _MEDICAL = new _MEDICAL(CONNECTIONS, TRANSACTIONS);

			Dictionary<string, object> aSQLkeys = new Dictionary<string, object>();
			Dictionary<string, object> aSQLfieldValues = new Dictionary<string, object>();

			string sExecute = string.Empty;

			if (CYCLE == "B")
				return;
			// When TransferClaim is "1", only cycles "1" and "2" go on; cycle "B" never does.
			if (CYCLE != "1" && CYCLE != "2" && TransferClaim == "1")
				return;
			// Stamping happens first so the claim loads below can match on PERIOD_TO_TRANSFER.
			if (_CUSTOMID == "ECLAIM")
				UpdateClaimPaymentPeriod();
			DateTime PERIODSTARTDATE = DEFAULT_DATE;
			DateTime PERIODENDDATE = DEFAULT_DATE;
			// The X-month period bounds replace the normal ones only when both settings are on.
			if (Com.TORMENEX_ENABLED && Com.IS_XMONTH)
			{
				PERIODSTARTDATE = Com.PERIODSTARTDATEX;
				PERIODENDDATE = Com.PERIODENDDATEX;
			}
			else
			{
				PERIODSTARTDATE = Com.PERIODSTARTDATE;
				PERIODENDDATE = Com.PERIODENDDATE;
			}
			string EmployeeLastPeriodDateStr = PERIOD;
			string str1 = "999912";
			if (Com.TERMINATION_DATE.Year > 1900)
			{
				// Periods are compared as yyyymm integers; the month is padded so that March
				// becomes "03". An employee who is not terminated keeps PERIOD and "999912", so
				// the later comparisons pass.
				EmployeeLastPeriodDateStr = Com.LAST_PAYMENT_DATE.Year.ToString() + Com.LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');
				str1 = Com.TERMINATION_DATE.Year.ToString() + Com.TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
			}
			// The window is only adjusted for active employees or for those whose last payment
			// falls in or after this PERIOD.
			if (Com.TERMINATION_DATE.Year <= 1900 || Convert.ToInt32(EmployeeLastPeriodDateStr) >= Convert.ToInt32(PERIOD))
			{
				_PGRP_TRX _P_GRPTRX = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
				// Split cycles use half of the CLAIM pay group: cycle 1 runs from START_DATE to
				// MID_DATE, and cycle 2 from MID_DATE to END_DATE.
				if (CUSTOMID == "$TCF" || (CYCLE == "1" || CYCLE == "2") && TransferClaim == "1")
				{
					if (_P_GRPTRX.LoadByKey("CLAIM", PERIOD))
					{
						if (CYCLE == "1")
						{
							PERIODSTARTDATE = _P_GRPTRX.START_DATE;
							PERIODENDDATE = _P_GRPTRX.MID_DATE;
						}
						if (CYCLE == "2")
						{
							PERIODSTARTDATE = _P_GRPTRX.MID_DATE;
							PERIODENDDATE = _P_GRPTRX.END_DATE;
						}
					}
				}
				else if (Com.TERMINATION_DATE.Year > 1900 && Convert.ToInt32(str1) <= Convert.ToInt32(PERIOD))
				{
					// Once the termination period has been reached, the window extends to the
					// current time.
					PERIODENDDATE = DateTime.Now;
				}
				else
				{
					if (_P_GRPTRX.LoadByKey("EAPP", PERIOD))
						PERIODENDDATE = _P_GRPTRX.END_DATE;
				}
			}
			// ---------------------------------------------
			// CLEAR OLD TABLE MEDICAL TRANSFER
			// ---------------------------------------------
			if (_MEDICAL.RowCount > 0)
				_MEDICAL.ClearDataSet();
			// Stamps from an earlier run in this window are blanked so that ProcessClaim can
			// restamp the claims without leftovers.
			if (_MEDICAL.LoadByKey(EMPCODE, PERIODSTARTDATE, PERIODENDDATE, PERIOD, CYCLE))
			{
				for (int i = 0; i < _MEDICAL.RowCount; i++)
				{
					aSQLkeys.Clear();
					aSQLkeys.Add("ID", _MEDICAL.ID);
					aSQLfieldValues.Clear();
					aSQLfieldValues.Add("PERIOD_TO_TRANSFER", "");
					aSQLfieldValues.Add("CYCLE", "");
					sExecute = _MEDICAL.PrepareUpdateStatement("MEDICAL", aSQLfieldValues, aSQLkeys);
					aSQLfieldValues.Add("ID", _MEDICAL.ID);
					_MEDICAL.ExecutePreparedStatement(sExecute, aSQLfieldValues);
					_MEDICAL.MoveNext();
				}
			}
			// These flags are fields, so they are reset before ProcessClaim. _MED_ISOTLEAVECLAIM
			// is read below, and _MED_ISOTTYPE1 decides whether TransferOTRD runs its second OT
			// pass.
			_MED_ISOTLEAVECLAIM = false;
			_MED_ISOTTYPE1 = false;
			_MED_NAMT = 0;
			if (_MEDICAL.RowCount > 0)
				_MEDICAL.ClearDataSet();
			aSQLkeys.Clear();
			// Removes this employee's NO -99999999 rows for the period and cycle before they are
			// rebuilt.
			aSQLkeys.Add("NO", -99999999);
			aSQLkeys.Add("EMPCODE", EMPCODE);
			aSQLkeys.Add("PERIOD", PERIOD);
			aSQLkeys.Add("CYCLE", CYCLE);
			sExecute = _MEDICAL.PrepareDeleteStatement(tablename, aSQLkeys);
			_MEDICAL.ExecutePreparedStatement(sExecute, aSQLkeys);
			// If no claims are found for the window, approved claims already stamped for this
			// PERIOD are loaded instead.
			if (_MEDICAL.LoadByKey(EMPCODE, PERIOD, PERIODENDDATE, CYCLE))
			{
				ProcessClaim(_MEDICAL, aSQLfieldValues, aSQLkeys, sExecute);
			}
			else if (_MEDICAL.LoadByKeyClaimApprovedAndPeriodToTransferStampIn(EMPCODE, PERIOD))
			{
				ProcessClaim(_MEDICAL, aSQLfieldValues, aSQLkeys, sExecute);
			}
			// ------------------------------------------------------------
			// CLAIM 3 
			// ------------------------------------------------------------
			if (_MED_ISOTLEAVECLAIM == true)
			{
				// With DEFAULT_DATE as the payment date, claims dated on or after it keep their
				// own OT type, and day claims become "C".
				TransferOTRD(DEFAULT_DATE);
			} //END _MED_ISOTLEAVECLAIM
		}
	}//END class
}
