/*
 * Declares two Send overloads: a string one with no result, and a WebApiObject one returning a
 * DataSet.
 */
using System;
using System.Data;

using BO = Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.BAL
{
	public interface IWebAPI
	{
		void Send(String webApiObj);
		DataSet Send(BO.WebApiObject apiObj);
	}
}
