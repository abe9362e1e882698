-- Stand-in of Money S4/S5's database (SQL Server, not to be had here) for the connectors MoneySxConnector and
-- MoneyS5Connector, in PostgreSQL: the e-shop view of Money's currencies they read and write (CSW_EObchod_Mena, an
-- updatable view), over a plain table of its rows by e-shop; the e-shops (CSW_EObchod) and the code lists of an e-shop
-- the Money S5 module's mappings read (price lists, VAT rates, deliveries, payments, languages: an identifier and a
-- code each). Run on a database the connectors reach (the tests run it on theirs); it starts empty.
DROP VIEW IF EXISTS CSW_EObchod_Mena;
DROP TABLE IF EXISTS MoneyStandIn_Mena;
DROP VIEW IF EXISTS CSW_EObchod, CSW_EObchod_Cenik, CSW_EObchod_SazbaDPH, CSW_EObchod_Doprava, CSW_EObchod_Platba, CSW_EObchod_Jazyk;
DROP TABLE IF EXISTS MoneyStandIn_EObchod, MoneyStandIn_Ciselnik;
CREATE TABLE MoneyStandIn_Mena (
  EShop_ID text,
  Kod text,
  Nazev text,
  Symbol text
);
CREATE VIEW CSW_EObchod_Mena AS SELECT EShop_ID, Kod, Nazev, Symbol FROM MoneyStandIn_Mena;
CREATE TABLE MoneyStandIn_EObchod (
  ID text,
  Nazev text
);
CREATE VIEW CSW_EObchod AS SELECT ID, Nazev FROM MoneyStandIn_EObchod;
-- the code lists by their name (Cenik, SazbaDPH, Doprava, Platba, Jazyk)
CREATE TABLE MoneyStandIn_Ciselnik (
  Ciselnik text,
  EShop_ID text,
  ID text,
  Kod text
);
CREATE VIEW CSW_EObchod_Cenik AS SELECT EShop_ID, ID, Kod FROM MoneyStandIn_Ciselnik WHERE Ciselnik = 'Cenik';
CREATE VIEW CSW_EObchod_SazbaDPH AS SELECT EShop_ID, ID, Kod FROM MoneyStandIn_Ciselnik WHERE Ciselnik = 'SazbaDPH';
CREATE VIEW CSW_EObchod_Doprava AS SELECT EShop_ID, ID, Kod FROM MoneyStandIn_Ciselnik WHERE Ciselnik = 'Doprava';
CREATE VIEW CSW_EObchod_Platba AS SELECT EShop_ID, ID, Kod FROM MoneyStandIn_Ciselnik WHERE Ciselnik = 'Platba';
CREATE VIEW CSW_EObchod_Jazyk AS SELECT EShop_ID, ID, Kod FROM MoneyStandIn_Ciselnik WHERE Ciselnik = 'Jazyk';
